/*
 * Moves the player one grid tile at a time and fires tile events on arrival. Input sets
 * movingVector. While the player is settled and the vector is nonzero, Update fixes a destination
 * one tile away, clamped to the map, and steps toward it by playerSpeed each frame. Speed is walk
 * or jet depending on whether the current tile is blank. On arrival the player snaps to the tile.
 * If the player also stood there the previous frame, it goes idle and may launch the rocket, open
 * the chest popup or run a basecamp portal function, each once per arrival.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayerMoveManager : MonoBehaviour {
    public Vector2 destinationVector;
    public Vector2 currentPos;
    public Vector2 prevPos;

    public Vector2 speedVec;
    public Vector2 movingVector;

    public bool canMove = true;
    public float playerWalkSpeed;
    public float playerJetSpeed;
    public float playerSpeed;

    private Vector2 originPos;

    /// <summary>
    /// Being static, this value is shared by every instance and survives scene loads. It gates the
    /// switch between walking and idle animation frames.
    /// </summary>
    public static bool isMoving = false;
    /// <summary>
    /// True while the player is settled on a tile and may pick a new destination; false while a
    /// chosen destination is being approached.
    /// </summary>
    bool movingFlag = true;
    /// <summary>
    /// This is re-armed on every moving frame and cleared when a tile event fires, so standing
    /// still on a tile runs its event only once.
    /// </summary>
    bool callTileFunctionOnce = true;
    public GameObject[] fireEffect;

    /// <summary>
    /// Re-enables movement whenever a level finishes loading, after the rocket sequence turned it
    /// off.
    /// </summary>
    private void OnLevelWasLoaded(int level) {
        canMove = true;
    }

    // Start is called before the first frame update
    void Start() {
        movingVector = new Vector2(0, 0);
        destinationVector = new Vector2(transform.position.x, transform.position.y);
        CalcCurrentPos();
        originPos = currentPos;
        prevPos = currentPos;
    }

    // Update is called once per frame
    void Update() {
        CalcCurrentPos();
        ForDebug();
        if (canMove == true) {
            // Adding 0.5 before the int cast rounds nonnegative grid coordinates to the nearest
            // tile; for example, 2.6 becomes 3.
            var isBlank = LandManager.instance.GetTileIsBlank((int)(currentPos.x + 0.5f), (int)(currentPos.y + 0.5f));
            if (isBlank == true) {
                // On a blank tile the player walks, that tile's oils fade and both fire effects
                // hide. Elsewhere the jet speed applies and the fire shows. fireEffect needs at
                // least two entries.
                playerSpeed = playerWalkSpeed;
                var tileObject = LandManager.mapArray[(int)(currentPos.x + 0.5f), (int)(currentPos.y + 0.5f)];
                tileObject.GetComponent<LandOilIndicator>().FadeOutOils();
                for (int i = 0; i < 2; i++) {
                    fireEffect[i].transform.localScale = new Vector2(0f, 0f);
                }
            }
            else {
                for (int i = 0; i < 2; i++) {
                    fireEffect[i].transform.localScale = new Vector2(1f, 1f);
                }
                playerSpeed = playerJetSpeed;
            }
        }
        Vector2 resultVector = transform.position;


        if (canMove == true) {      //build if
            if (movingFlag == true && movingVector != Vector2.zero) {
                // The target is one tile from originPos, not from the live position, clamped to
                // 0..mapSize-1. With mapSize 10 at (9,4) and movingVector (1,0), the target stays
                // (9,4).
                Vector2 targetPos = originPos + movingVector;

                targetPos.x = Mathf.Min(LandManager.instance.mapSize - 1, targetPos.x);
                targetPos.y = Mathf.Min(LandManager.instance.mapSize - 1, targetPos.y);
                targetPos.x = Mathf.Max(0, targetPos.x);
                targetPos.y = Mathf.Max(0, targetPos.y);
                destinationVector = LandManager.instance.GetWorldPositionFromXY(targetPos);
                movingFlag = false;
            }


            // This compares squared distances to skip a square root: stepping continues while the
            // player is more than one step away. playerSpeed is a distance per frame, so the pace
            // follows the frame rate.
            if (Mathf.Pow(resultVector.x - destinationVector.x, 2) + Mathf.Pow(resultVector.y - destinationVector.y, 2) > playerSpeed * playerSpeed) {
                callTileFunctionOnce = true;
                speedVec = (destinationVector - new Vector2(transform.position.x, transform.position.y)).normalized * playerSpeed;
                resultVector += speedVec;
                // A positive x scale faces right and a negative one faces left, mirroring the
                // sprite.
                if ((destinationVector - new Vector2(transform.position.x, transform.position.y)).x > 0) {
                    transform.localScale = new Vector3(1f, 1f, 1f);
                }
                else {
                    transform.localScale = new Vector3(-1f, 1f, 1f);
                }

                // The walk frames 4–7 at speed 9 start only on the first moving frame.
                if (isMoving == false) {
                    isMoving = true;
                    GetComponent<AdvancedAnimator>().SetIndex(4);
                    GetComponent<AdvancedAnimator>().imageSpeed = 9;
                    GetComponent<AdvancedAnimator>().SetPlayPart(4, 7);
                }
            }
            else { //목적지에 도착
                resultVector = destinationVector;
                transform.position = new Vector3(destinationVector.x, destinationVector.y, -5);
                CalcCurrentPos();
                movingFlag = true;
                originPos = currentPos;
                speedVec = Vector2.zero;
                // On the arrival frame, prevPos still holds the last approaching position. Idle
                // therefore starts only on the next frame, and only if no new move was picked, so
                // holding a direction chains tiles without dropping to idle.
                if (isMoving == true && prevPos == currentPos) {
                    isMoving = false;
                    GetComponent<AdvancedAnimator>().SetIndex(0);
                    GetComponent<AdvancedAnimator>().imageSpeed = 3;
                    GetComponent<AdvancedAnimator>().SetPlayPart(0, 1);
                }

                TouchManager.instance.HideDestinationMarker();

                // These rounded coordinates are compared with LandManager's rocket, chest and
                // portal positions. The prevPos test also requires that currentPos equalled this
                // tile on the previous frame.
                int roundX = Mathf.RoundToInt(currentPos.x);
                int roundY = Mathf.RoundToInt(currentPos.y);
                Vector2 tilePos = new Vector2(roundX, roundY);


                if (Camera.main.GetComponent<LandManager>().rocketPosition == tilePos && PlayerData.currentStage != 0 && callTileFunctionOnce == true && prevPos == tilePos) {
                    Debug.Log("called");
                    callTileFunctionOnce = false;
                    //코루틴을 한바퀴 더 도는 게 아니라, 첫바퀴에서 달로 보내기 위해서 이렇게 해줌

                    GameObject.Find("rocket(Clone)").transform.parent = transform;
                    // The rocket, found by its instance name and parented to the player above,
                    // sits at the player's origin one unit back on z. Its first two children are
                    // shown, so it rises with the player.
                    GameObject.Find("rocket(Clone)").transform.localPosition = new Vector3(0, 0, 1);
                    GameObject.Find("rocket(Clone)").transform.GetChild(0).localScale = new Vector3(1, 1, 1);
                    GameObject.Find("rocket(Clone)").transform.GetChild(1).localScale = new Vector3(1, 1, 1);

                    for (int i = 0; i < 2; i++) {
                        fireEffect[i].transform.localScale = new Vector2(1f, 1f);
                    }
                    // Freezes movement, mode switching and touch, then advances the stage. The
                    // player is lifted 5 units over 1.5 s, and the active scene is reloaded after
                    // 1 s.
                    canMove = false;
                    ChangeModeUi.canChange = false;
                    TouchManager.canTouch = false;

                    PlayerData.currentStage++;
                    GameObject.Find("player").transform.DOMoveY(GameObject.Find("player").transform.position.y + 5, 1.5f).SetEase(Ease.InQuart);

                    StartCoroutine(CallRoomTransitionCoroutine());
                }

                if (Camera.main.GetComponent<LandManager>().chestPosition == tilePos && PlayerData.currentStage != 0 && callTileFunctionOnce == true && prevPos == tilePos) {
                    // The chest popup also clears callTileFunctionOnce, so only one event fires
                    // per arrival.
                    PopupManager.instance.PopupWithPause(objectIndex.chest, null);
                    callTileFunctionOnce = false;
                }
                if (PlayerData.currentStage == 0) {
                    // On stage 0, portal i triggers basecampFunctions[i]; a null array or null
                    // entry is skipped.
                    for (int i = 0; i < Camera.main.GetComponent<LandManager>().portalPosition.Length; i++) {
                        Vector2 portal = Camera.main.GetComponent<LandManager>().portalPosition[i];
                        if (portal == tilePos && prevPos == tilePos) {
                            if (Camera.main.GetComponent<BasecampObjects>().basecampFunctions != null) {
                                if (Camera.main.GetComponent<BasecampObjects>().basecampFunctions[i] != null && callTileFunctionOnce == true) {
                                    Camera.main.GetComponent<BasecampObjects>().basecampFunctions[i]();
                                    callTileFunctionOnce = false;
                                }
                            }
                        }
                    }
                }

            }
            // prevPos receives this frame's currentPos, taken before the move except on arrival,
            // and the next frame compares against it.
            transform.position = new Vector3(resultVector.x, resultVector.y, -5);
            prevPos = currentPos;
        }
    }
    /// <summary>
    /// In the editor only, a WASD press sets one axis of movingVector to ±1 and a release zeroes
    /// that axis. Releasing D therefore clears x even while A is held.
    /// </summary>
    void ForDebug() {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
            if (Input.GetKeyDown(KeyCode.A)) {
                SetMovingVector(new Vector2(-1, movingVector.y));
            }
            if (Input.GetKeyDown(KeyCode.S)) {
                SetMovingVector(new Vector2(movingVector.x, -1));
            }
            if (Input.GetKeyDown(KeyCode.D)) {
                SetMovingVector(new Vector2(1, movingVector.y));
            }
            if (Input.GetKeyDown(KeyCode.W)) {
                SetMovingVector(new Vector2(movingVector.x, 1));
            }


            if (Input.GetKeyUp(KeyCode.A)) {
                SetMovingVector(new Vector2(0, movingVector.y));
            }
            if (Input.GetKeyUp(KeyCode.S)) {
                SetMovingVector(new Vector2(movingVector.x, 0));
            }
            if (Input.GetKeyUp(KeyCode.D)) {
                SetMovingVector(new Vector2(0, movingVector.y));
            }
            if (Input.GetKeyUp(KeyCode.W)) {
                SetMovingVector(new Vector2(movingVector.x, 0));
            }

        }


    }

    /// <summary>
    /// Converts a world position to grid coordinates: x is unchanged and y = (world y - 0.6) /
    /// 0.72, so world y 2.04 gives row 2.
    /// </summary>
    void CalcCurrentPos() {
        currentPos = transform.position;
        currentPos.y -= 0.6f;
        currentPos.y /= 0.72f;
    }

    public void SetMovingVector(Vector2 _movingVector) {
        movingVector = _movingVector;
    }

    /// <summary>
    /// A destination set here is replaced as soon as the player is settled and movingVector is
    /// nonzero.
    /// </summary>
    public void SetDestination(Vector2 destPos) {
        destinationVector = destPos;
    }

    public Vector2 GetPosition() {
        return currentPos;
    }

    IEnumerator CallRoomTransitionCoroutine() {
        yield return new WaitForSeconds(1.0f);
        TransitionManager.instance.LoadSceneWithTransition(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, 0, new Vector2(-1, -1), 0.7f);
    }
}
