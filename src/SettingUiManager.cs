/*
 * Runs the account settings panel, switching between a choice frame, the register and login forms,
 * and a signed-in frame. Register and login pass the typed id and password to OnlineManager with
 * callbacks. SignCompleted shows the signed-in frame and saves, while the failure callbacks show
 * popups.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class SettingUiManager : MonoBehaviour
{
    public GameObject buttonFrame;
    public GameObject registerFrame;
    public GameObject loginFrame;
    public GameObject userFrame;

    public GameObject registerId;
    public GameObject registerPw;

    public GameObject loginId;
    public GameObject loginPw;
    public GameObject userIdText;

    // Start is called before the first frame update
    void Start()
    {
        // With no stored user id, the scene's starting frame layout is kept; otherwise the
        // signed-in frame is shown at once.
        if (PlayerData.userId.Equals(string.Empty))
            return;
        buttonFrame.SetActive(false);
        userFrame.SetActive(true);
        registerFrame.SetActive(false);
        loginFrame.SetActive(false);
        userIdText.GetComponent<Text>().text = "ID : " + PlayerData.userId;
    }

    public void RegisterFrameButtonPressed()
    {
        buttonFrame.SetActive(false);
        registerFrame.SetActive(true);
    }

    public void LoginFrameButtonPressed()
    {
        buttonFrame.SetActive(false);
        loginFrame.SetActive(true);
    }

    public void RegisterButtonPressed()
    {
        string _id = registerId.GetComponent<InputField>().text;
        string _password = registerPw.GetComponent<InputField>().text;
        // Ids need at least four ASCII letters or digits: ab12 passes, while abc and ab_1 fail
        // without calling OnlineManager.
        if (_id.Length < 4 || !Regex.IsMatch(_id, "^[a-zA-Z0-9]*$"))
        {
            RegisterFailDueToId();
            return;
        }
        OnlineManager.instance.Register(_id, _password, SignCompleted, RegisterFail);
    }

    public void LoginButtonPressed()
    {
        string _id = loginId.GetComponent<InputField>().text;
        string _password = loginPw.GetComponent<InputField>().text;
        // Login has no local id check, and any failure shows the generic fail popup.
        OnlineManager.instance.Login(_id, _password, SignCompleted, SignFail);
    }

    public void BackButtonPressed()
    {
        registerFrame.SetActive(false);
        loginFrame.SetActive(false);
        buttonFrame.SetActive(true);
    }

    /// <summary>
    /// Shows PlayerData.userId as it stands when the callback runs; buttonFrame stays hidden from
    /// when a form was opened.
    /// </summary>
    public void SignCompleted()
    {
        userFrame.SetActive(true);
        registerFrame.SetActive(false);
        loginFrame.SetActive(false);
        userIdText.GetComponent<Text>().text = "ID : " + PlayerData.userId;
        SaveManager.SaveData();
    }

    public void SignFail()
    {
        PopupManager.instance.Popup(objectIndex.fail, null);
    }

    public void RegisterFail()
    {
        PopupManager.instance.Popup(objectIndex.registerFail, null);
    }

    public void RegisterFailDueToId()
    {
        PopupManager.instance.Popup(objectIndex.registerFailDueToId, null);
    }
}
