/*
 * Builds the square tile grid for the current stage when the scene wakes, and answers grid queries
 * afterwards. Stage 0 lays out a fixed 9x9 base camp with spawned buildings, carpets and localized
 * name labels, then blocks the tiles under the buildings. Any other stage carves walls with a
 * random cellular-automaton pass, places a rocket and a chest, and seeds oil on free tiles by
 * chapter. Walkability lives in the static flat mapBoolArray, indexed x + y * mapSize, and the
 * tile objects live in the static mapArray. The player is placed last.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using I2.Loc;

public class LandManager : MonoBehaviour {
    public Sprite[] LandImages;
    public int mapSize;
    /// <summary>
    /// Tile objects by [x, y]. After a non-base stage, wall cells stay null because only free tiles
    /// are instantiated.
    /// </summary>
    public static GameObject[,] mapArray;
    /// <summary>
    /// One walkable flag per tile, where true means free, at index x + y * mapSize; with mapSize 9,
    /// tile (4,7) is entry 67.
    /// </summary>
    public static bool[] mapBoolArray;
    /// <summary>
    /// Grid coordinates set inside MakeMapArray on non-base stages. The oil loop and the player
    /// placement read them, so the map must be built before those loops run.
    /// </summary>
    public Vector2 rocketPosition, chestPosition;
    /// <summary>
    /// One building tile per base-camp object. Outside the base camp every slot is (-1,-1).
    /// </summary>
    public Vector2[] portalPosition;
    public GameObject rocketPrefab, rocketObject, chestPrefab, chestObject;
    public GameObject[] lands;

    [Header("BaseCamp")]
    public GameObject carpetPrefab;
    public Font baseCampFont;

    public static LandManager instance;

    [Header("CellularAutomata Setting")]
    public float earlyPercent = 0.33f;
    /// <summary>
    /// checkWallCount is the neighbourhood score at which a free tile turns to wall. checkCount is
    /// the number of wall-growing passes, and smootheness is the number of opening passes run
    /// afterwards.
    /// </summary>
    public int checkWallCount = 5, checkCount = 4, smootheness = 1;

    /// <summary>
    /// Rounds the player's current position to the nearest tile and returns that tile's walkable
    /// flag. The rounded position must lie inside the grid, since this index is not range-checked.
    /// </summary>
    public bool isValidGround() {
        Vector2 temp = GameObject.Find("player").GetComponent<PlayerMoveManager>().currentPos;
        int x = Mathf.RoundToInt(temp.x);
        int y = Mathf.RoundToInt(temp.y);

        return LandManager.mapBoolArray[x + y * mapSize];
    }

    void Awake() {
        // Forces 1920x1080 full screen every time the scene wakes.
        Screen.SetResolution(1920, 1080, true);
        // Keeps the first instance. After a scene reload the destroyed old instance compares equal
        // to null in Unity, so the new one replaces it.
        if (instance == null) instance = this;

        // One slot per base-camp object. The base-camp branch writes indices 0 to 5, so that array
        // needs at least six entries.
        portalPosition=new Vector2[this.GetComponent<BasecampObjects>().basecampObjects.Length];

        if(PlayerData.currentStage==0){
            // The base camp size is fixed here; other stages keep whatever mapSize the component
            // already holds.
            mapSize = 9;

            // Each line replaces the prefab in basecampObjects with its spawned clone, placed one
            // row above its building tile and moved 1 toward the camera on z. The label loop below
            // relies on the clone's name.
            portalPosition[0]=new Vector2(4,7); this.GetComponent<BasecampObjects>().basecampObjects[0] = Instantiate(this.GetComponent<BasecampObjects>().basecampObjects[0], GetWorldPositionFromXY(portalPosition[0] + new Vector2(0, 1)) - new Vector3(0,0,1), Quaternion.identity);
            portalPosition[1]=new Vector2(1,5); this.GetComponent<BasecampObjects>().basecampObjects[1] = Instantiate(this.GetComponent<BasecampObjects>().basecampObjects[1], GetWorldPositionFromXY(portalPosition[1] + new Vector2(0, 1)) - new Vector3(0,0,1), Quaternion.identity);
            // The index-2 building sits two rows below its tile instead, with an oil decoration a
            // further 3 units down.
            portalPosition[2]=new Vector2(4,2); this.GetComponent<BasecampObjects>().basecampObjects[2] = Instantiate(this.GetComponent<BasecampObjects>().basecampObjects[2], GetWorldPositionFromXY(portalPosition[2] + new Vector2(0,-2)) - new Vector3(0,0.1f,1), Quaternion.identity);
                Instantiate(this.GetComponent<BasecampObjects>().oilDecoration, GetWorldPositionFromXY(portalPosition[2] + new Vector2(0,-2)) - new Vector3(0,3,1), Quaternion.identity);
            portalPosition[3]=new Vector2(7,5); this.GetComponent<BasecampObjects>().basecampObjects[3] = Instantiate(this.GetComponent<BasecampObjects>().basecampObjects[3], GetWorldPositionFromXY(portalPosition[3] + new Vector2(0, 1)) - new Vector3(0,-0.15f,1), Quaternion.identity);
            portalPosition[4]=new Vector2(1,2); this.GetComponent<BasecampObjects>().basecampObjects[4] = Instantiate(this.GetComponent<BasecampObjects>().basecampObjects[4], GetWorldPositionFromXY(portalPosition[4] + new Vector2(0, 1)) - new Vector3(0,0,1), Quaternion.identity);
            portalPosition[5]=new Vector2(7,2); this.GetComponent<BasecampObjects>().basecampObjects[5] = Instantiate(this.GetComponent<BasecampObjects>().basecampObjects[5], GetWorldPositionFromXY(portalPosition[5] + new Vector2(0, 1)) - new Vector3(0,0,1), Quaternion.identity);              
            
             for(int i=0; i<portalPosition.Length; i++){
                // Objects 0 and 5 get neither a carpet nor a name label.
                if(i==0 || i==5) continue;

                // The carpet sits 0.72 world units, one grid row, below the building tile, and its
                // z is then set to -1.
                GameObject carpet = Instantiate(carpetPrefab, GetWorldPositionFromXY(new Vector3(portalPosition[i].x, portalPosition[i].y)) - new Vector3(0,0.72f,0),Quaternion.identity);
                Vector3 temp = carpet.transform.position;
                temp.z = -1; carpet.transform.position = temp;

                // The label is a new UI object under the scene's Canvas. Both overflow modes let
                // the text extend past its rect.
                GameObject nameObject = new GameObject();nameObject.transform.SetParent(GameObject.Find("Canvas").transform);
                nameObject.AddComponent<Text>().verticalOverflow = VerticalWrapMode.Overflow;
                nameObject.GetComponent<Text>().horizontalOverflow = HorizontalWrapMode.Overflow;
                GameObject obj = this.GetComponent<BasecampObjects>().basecampObjects[i];
                // Unity names clones "Name(Clone)", so the text before that suffix is the prefab
                // name, which becomes the localization term; a clone "Mine(Clone)" gives the term
                // "Mine".
                nameObject.AddComponent<Localize>().SetTerm(obj.name.Substring(0,obj.name.IndexOf("(Clone)")));
                // BaseCampName is handed the spawned building this label belongs to.
                nameObject.AddComponent<BaseCampName>().parentObject = obj;
                nameObject.transform.localScale = new Vector2(1f,1f);
                nameObject.GetComponent<Text>().font = baseCampFont;
                nameObject.GetComponent<Text>().fontSize = 45;
                nameObject.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
                nameObject.GetComponent<Text>().color = Color.black;
                nameObject.AddComponent<Outline>().effectColor = Color.white;
                nameObject.GetComponent<Outline>().effectDistance = new Vector2(3,3);
                // As first sibling, the label is drawn before the Canvas's other UI, and so
                // beneath it.
                nameObject.transform.SetAsFirstSibling();
             }
        } else  {
            // not base camp
            for(int i=0; i < portalPosition.Length; i++){
                // (-1,-1) lies outside any grid.
                portalPosition[i] = new Vector2(-1,-1);
            }
        }
        
        // Allocated only after mapSize is settled, because the base-camp branch above may change
        // it.
        mapArray = new GameObject[mapSize, mapSize];
        if (PlayerData.currentStage == 0) {
            // The base camp starts fully walkable, and the building tiles are cleared below.
            mapBoolArray = MakeMapBaseCamp();

            // basecamp
            for (int posY = 0; posY < mapSize; posY++) {
                for (int posX = 0; posX < mapSize; posX++) {
                    // Tile world position: x is unchanged, y is scaled by 0.72 and lowered by 0.1,
                    // and z equals the row, so higher rows sit further back.
                    mapArray[posX, posY] = Instantiate(lands[0], new Vector3(posX, posY * 0.72f - 0.1f, posY), Quaternion.identity);
                }
            }

            for(int i=0;i<portalPosition.Length; i++){
                int X = (int)portalPosition[i].x;
                int Y = (int)portalPosition[i].y;
                // Uses the same row offsets as the building placement above: two rows down for
                // index 2, one row up for the others.
                if(i==2) Y-=2;
                else Y+=1;

                // Blocks a patch 3 tiles wide and 2 tall, covering columns X-1 to X+1 and rows Y
                // and Y+1, and skips rows past the top. For example, portal 0 at (4,7) gives Y =
                // 8, so columns 3 to 5 of row 8 are blocked and row 9 is skipped.
                for (int posY = 0; posY < 2; posY++) for (int posX = 0; posX < 3; posX++){
                    if(Y + posY >= mapSize) continue;
                    if(X + posX > mapSize) continue;
                    mapBoolArray[(X-1+posX) + ((Y+posY) * mapSize)] = false;
                }
            }
        } else {
            // other region
            mapBoolArray = MakeMapCellularAutomata();

            // The chapter number counted from 1 serves as the oil level, negated for the rarest
            // band.
            int chapterInt = PlayerData.currentChapter+1;
            int[] needStageCount = new int[6] {10, 12, 15, 20, 25, 40};

            int[] valueList = new int[3];
            int chapterCount = 0;
            // Splits needStageCount into three bands by comparing chapterCount/5 with i/2. Band 0
            // takes 10, band 1 takes 12+15 = 27 and band 2 takes 20+25+40 = 85. chapterCount
            // reaches 6 exactly as the last band closes, so the array is never read past its end.
            for (int i = 0; i < valueList.Length; i++) {
                valueList[i] = 0;
                while(chapterCount / (needStageCount.Length-1f) <= i / (valueList.Length-1f)) valueList[i] += needStageCount[chapterCount++];
            }

            for (int posY = 0; posY < mapSize; posY++) {
                for (int posX = 0; posX < mapSize; posX++) {
                    if (!mapBoolArray[posX + posY * mapSize]) continue;
                    // randomValue runs from 0 to 999, and a result of 0 means plain ground.
                    int randomValue = Random.Range(0, 1000), result = 0;

                    if (new Vector2(posX,posY) != rocketPosition && new Vector2(posX,posY) != chestPosition) { // rocket area, treasurebox area can't get oil
                        // Bands are cut from the top of the range: 991 to 999 (9 in 1000) gives
                        // -chapterInt, 964 to 990 (27) and 879 to 963 (85) give chapterInt, and
                        // anything lower stays 0.
                        int checking = 1000;
                        for(int i=0; i < valueList.Length; i++) {
                            checking -= valueList[i];
                            if(randomValue > checking) {
                                if (i > 0) result = chapterInt;
                                else result = -chapterInt; // oil discount
                                break;
                            }
                        }
                    }

                    // oil generate 
                    mapArray[posX, posY] = Instantiate(lands[result == 0 ? 0 : 1], new Vector3(posX, posY * 0.72f - 0.1f, posY), Quaternion.identity);
                
                    // Only nonzero results use lands[1], and only those get their signed level set
                    // on LandScript.
                    if (result != 0) mapArray[posX, posY].GetComponent<LandScript>().SetOilLevel(result);
                }
            }   
        }

        if(PlayerData.currentStage==0){
            // In the base camp the player always starts at tile (4,4), which is world (4, 3.48,
            // -2).
            GameObject.Find("player").transform.position = GetWorldPositionFromXY(new Vector2(4f,4f));
            GameObject.Find("player").GetComponent<TouchManager>().currentPosition = new Vector2(4,4);
        } else {
            for (int posY = 0; posY < mapSize; posY++) {
                for (int posX = 0; posX < mapSize; posX++) {
                    // Scans rows from the bottom, left to right, and takes the first free tile
                    // that is neither the rocket nor the chest tile. If there is none, the player
                    // is not moved.
                    if(mapBoolArray[posX + posY * mapSize] && rocketPosition != new Vector2(posX,posY) && chestPosition != new Vector2(posX,posY)) {
                        // The same conversion as GetWorldPositionFromXY, written out inline.
                        GameObject.Find("player").transform.position = new Vector3(posX,posY * 0.72f + 0.6f , -2);
                        GameObject.Find("player").GetComponent<TouchManager>().currentPosition = new Vector2(posX,posY);
                        return;
                    }
                }
            }   
        }
    }

    /// <summary>
    /// Inverse of GetWorldPositionFromXY: y becomes (worldY - 0.6) / 0.72, x is unchanged and z is
    /// forced to -2. World y 3.48 gives row 4, and results are not rounded.
    /// </summary>
    public Vector3 GetGridPositionFromWorld(Vector3 position){
        Vector3 tempPos = new Vector3(position.x, (position.y -  0.6f)/ 0.72f, -2);
        return tempPos;
    }

    /// <summary>
    /// Grid to world: y becomes y * 0.72 + 0.6 and z is always -2, which places objects 0.7 above
    /// the tile sprites. For example, (4,4) gives (4, 3.48, -2).
    /// </summary>
    public Vector3 GetWorldPositionFromXY(Vector3 position){
        Vector3 tempPos = new Vector3(position.x, position.y* 0.72f + 0.6f, -2);
        return tempPos;
    }

    /// <summary>
    /// Out-of-range coordinates count as not walkable, so callers may pass the neighbours of edge
    /// tiles.
    /// </summary>
    public bool GetTileIsBlank(int locX, int locY) {
        if (locX >= mapSize || locX < 0 || locY >= mapSize || locY < 0) return false;
        return mapBoolArray[locX + locY * mapSize];
    }

    void Update() {
        // Pressing R reloads the active scene, which runs Awake again and rebuilds the map.
        if (Input.GetKeyDown(KeyCode.R)) SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Every tile is walkable.
    /// </summary>
    private bool[] MakeMapBaseCamp() {
        bool[] tempMap = new bool[mapSize * mapSize];
        for (int i = 0; i < mapSize * mapSize; i++) {
            tempMap[i] = true;
        }
        return tempMap;
    }

    private bool[] MakeMapCellularAutomata(){
        return MakeMapArray(earlyPercent, checkWallCount, checkCount);
    }

    /// <summary>
    /// The local mapBoolArray hides the static field, and the caller stores the result. Besides the
    /// grid, this method sets rocketPosition and chestPosition and spawns their objects.
    /// </summary>
    private bool[] MakeMapArray(float wallPercent, int wallCount, int checkCount) {
        int allElement = mapSize * mapSize;

        bool[] mapBoolArray = new bool[allElement];

        int wallElement = (int)(allElement * wallPercent);
        int i;

        for (i = 0; i < mapSize * mapSize; i++) {
            if (i < wallElement) mapBoolArray[i] = false;
            else mapBoolArray[i] = true;
        }

        bool temp = false;int dest = 0;
        // Fisher-Yates shuffle. The int Random.Range excludes allElement, so each cell swaps with
        // itself or a later cell, which scatters the walls while keeping their count.
        for (i = 0; i < allElement; i++) {
            dest = Random.Range(i, allElement);
            temp = mapBoolArray[i];
            mapBoolArray[i] = mapBoolArray[dest];
            mapBoolArray[dest] = temp;
        }

        // Wall-growing passes, done in place, so later cells in a pass see earlier changes. A
        // cell's score counts one for each missing side at the grid edge plus each wall in the
        // clipped 3x3 block, the cell included. Reaching wallCount makes the cell a wall, and no
        // cell is freed here. For example, corner (0,0) starts at 2, so with wallCount 5, three
        // walls among its four cells turn it into a wall.
        for (int repeat = 0; repeat < checkCount; repeat++) {
            for (int posY = 0; posY < mapSize; posY++) {
                for (int posX = 0; posX < mapSize; posX++) {
                    int boundCheck = 0;
                    int firstY = -1,lastY = 1,firstX = -1,lastX = 1;
                    // posX is always below mapSize, so this test is the same as posX == 0.
                    if (posX % mapSize == 0) {// if left end
                        firstX = 0;
                        boundCheck++;
                    }
                    if (posX % mapSize == mapSize-1) {// if right end
                        lastX = 0;
                        boundCheck++;
                    }
                    if (posY == 0) {// if bottom end
                        firstY = 0;
                        boundCheck++;
                    }
                    if (posY == mapSize - 1) {// if top end
                        lastY = 0;
                        boundCheck++;
                    }

                    //check 3X3
                    for (i = firstX; i <= lastX; i++)for (int j = firstY; j <= lastY; j++) {
                        // The offset j moves by whole rows and i by single cells, both within the
                        // clipped range.
                        if (!mapBoolArray[posY * mapSize + posX + j * mapSize + i]) { // wall founded
                            boundCheck++;
                        }
                    }

                    if (boundCheck >= wallCount) mapBoolArray[posY * mapSize + posX] = false;
                }
            }
        }
        // Opening passes: a cell becomes free when both its vertical neighbours are free, or both
        // its horizontal ones, and walls are never added. On an edge the missing neighbour is
        // replaced by the cell itself, so an edge wall can open only along the other axis, and a
        // corner wall never opens.
        for (int repeat = 0; repeat < smootheness; repeat++) {
            for (int posY = 0; posY < mapSize; posY++) {
                for (int posX = 0; posX < mapSize; posX++) {
                    int boundCheck = 0;
                    int firstX = -1,lastX = 1,firstY = -1,lastY = 1;
                    if (posX % mapSize == 0) {// if left end
                        firstX = 0;
                        boundCheck++;
                    }
                    if (posX % mapSize == mapSize-1) {// if right end
                        lastX = 0;
                        boundCheck++;
                    }
                    if (posY == 0) {// if bottom end
                        firstY = 0;
                        boundCheck++;
                    }
                    if (posY == mapSize - 1) {// if top end
                        lastY = 0;
                        boundCheck++;
                    }

                    if(mapBoolArray[posX + (posY+firstY) * mapSize] && mapBoolArray[posX + (posY+lastY) * mapSize]) mapBoolArray[posY * mapSize + posX] = true;
                    // If there is no wall up and down, wall changes to free

                    if(mapBoolArray[posY * mapSize + posX +firstX] && mapBoolArray[posY * mapSize + posX +lastX]) mapBoolArray[posY * mapSize + posX] = true;
                    // If there is no wall left and right, wall changes to free
                }
            }
        }

        // The int Random.Range excludes mapSize, so any tile may be chosen, wall or not, and the
        // chosen tile is then forced free.
        rocketPosition.x = Random.Range(0, mapSize);
        rocketPosition.y = Random.Range(0, mapSize);

        if(mapBoolArray[(int)rocketPosition.x + (int)rocketPosition.y * mapSize] == false) mapBoolArray[(int)rocketPosition.x + (int)rocketPosition.y * mapSize] = true;

        rocketObject = Instantiate(rocketPrefab, GetWorldPositionFromXY(rocketPosition), Quaternion.identity);

        // The chest tile is re-rolled until it differs from the rocket tile, and is then forced
        // free as well.
        do {
            chestPosition.x = Random.Range(0, mapSize);
            chestPosition.y = Random.Range(0, mapSize);
        } while(rocketPosition == chestPosition);

        if(mapBoolArray[(int)chestPosition.x + (int)chestPosition.y * mapSize] == false) mapBoolArray[(int)chestPosition.x + (int)chestPosition.y * mapSize] = true;

        // The chest sprite is set 0.2 below the standard object height.
        chestObject = Instantiate(chestPrefab, GetWorldPositionFromXY(chestPosition) - new Vector3(0, 0.2f, 0), Quaternion.identity);

        return mapBoolArray;
    }
}
