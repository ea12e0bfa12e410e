/*
 * Points an arrow at the rocket tile. Every frame, outside stage 0, it converts LandManager's
 * rocketPosition to world space and sets this object on an ellipse around its parent, facing that
 * spot. It hides within 0.1 units of the target or while ChangeModeUi.canChange is false.
 */
using UnityEngine;

public class NavigationRelic : MonoBehaviour {
    Vector3 gpsPosition;

    // Start is called before the first frame update
    void Start() {
        transform.localScale = new Vector2(0.9f, 0.9f);
        gpsPosition = new Vector2(0, 0);
    }

    // Update is called once per frame
    void Update() {
        CalcGpsPosition();
    }

    void CalcGpsPosition() {
        if (PlayerData.currentStage == 0) {
            transform.localScale = new Vector2(0, 0);
            return;
        }

        Vector3 myPosition = transform.parent.position;
        // Unlike the chest arrow, the target gets no y offset and nothing is null-checked, so
        // LandManager.instance must already exist.
        Vector3 destPosition = LandManager.instance.GetWorldPositionFromXY(LandManager.instance.rocketPosition);

        myPosition.z = -1;
        destPosition.z = -1;


        if ((myPosition - destPosition).magnitude > 0.1f && ChangeModeUi.canChange == true) { //near까지 이동하면 사라짐
            transform.localScale = new Vector2(0.9f, 0.9f);
            var resultVector = destPosition - myPosition;
            resultVector.Normalize();

            resultVector.z = -10;

            resultVector.x *= 0.9f;
            resultVector.y *= 0.8f;

            var changeX = destPosition.x - myPosition.x;
            var changeY = destPosition.y - myPosition.y;

            // This uses the same rule as the chest arrow: a target straight to the right (dx > 0,
            // dy 0) gives 0 - 90 = -90°.
            var rot = Mathf.Atan(changeY / changeX);

            rot *= Mathf.Rad2Deg;
            transform.eulerAngles = new Vector3(0, 0, rot - 90 * Mathf.Sign(changeX));


            transform.position = resultVector + myPosition;
        }
        else {
            transform.localScale = new Vector2(0, 0);
        }
    }
}
