/*
 * Saves and restores the in-progress game grid through PlayerPrefs. SaveGame stores the save-state
 * string and passes GameManager's cells to GridToJSON. GridToJSON turns each recognised brick or
 * pickup into a JSON object keyed by its list position, then writes that grid, the turn count and
 * the player's x under per-mode keys. LoadSavedGame reads keys built with
 * GameManager.Suffix(mode), respawns each entry from its "Class" and "PrefabIndex" fields, and
 * restores brick counts, coin labels, the turn and the player position. The writing and reading
 * sides are linked only by these key and field names, so both must change together.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace WellaVik.BB{
    public class SaveCurrentGame : MonoBehaviour {

        public static SaveCurrentGame _obj;

        /// <summary>
        /// Holds the grid built by the most recent GridToJSON call; it is null until the first
        /// save.
        /// </summary>
        JSONObject gridJson;

        void Awake()
        {
            // A later instance's Awake overwrites this reference, so the last instance to wake is
            // the one reached through _obj.
            _obj = this;
        }

        // Use this for initialization
        void Start()
        {
        }


        /// <summary>
        /// The save-state string is written before the grid. playerPosX is only passed through to
        /// GridToJSON, which stores it under the key for the current mode.
        /// </summary>
        public void SaveGame(string saveState, float playerPosX){
            PlayerPrefs.SetString("SaveState", saveState);

            GridToJSON(GameManager._obj.cells, playerPosX);
        }

        /// <summary>
        /// Rebuilds the selected mode's grid, turn and player position from the keys that
        /// GridToJSON wrote.
        /// </summary>
        public void LoadSavedGame(){
            int mode = Utility._obj.modeSelected;
            string suffix = GameManager.Suffix (mode);
            // A missing save falls back to "{}", which parses to an empty object, so the loop
            // below spawns nothing.
            JSONNode grid = JSON.Parse (PlayerPrefs.GetString ("GridJSON" + suffix, "{}"));
            foreach (string key in grid.Keys) {
                JSONNode n = grid [key];
                string className = n ["Class"].Value;
                // Bricks pick their prefab by the stored PrefabIndex, which GetIndex produced at
                // save time. Pickups are looked up by their stored class name instead, because
                // their PrefabIndex is always saved as "-1".
                GameObject prefab = className == "Cell" ? GameManager._obj.brickPrefabs [n ["PrefabIndex"].AsInt] : GameManager._obj.PickupPrefab (className);
                GameObject obj = GameManager._obj.Spawn (prefab, n ["RowIndex"].AsInt, n ["ColIndex"].AsInt);
                // Overwrites whatever position Spawn gave from row and column with the exact local
                // position recorded at save time.
                obj.transform.localPosition = new Vector3 (n ["positionX"].AsFloat, n ["positionY"].AsFloat, 0);
                if (className == "Cell") {
                    // Only bricks carry a meaningful Count; pickups were saved with "0", and that
                    // value is never read back for them.
                    obj.GetComponent<Cell> ().Count = n ["Count"].AsInt;
                } else if (className == "AddCoin") {
                    // Restores the coin label from the two characters kept by Add_CoinObject.
                    obj.transform.GetChild (0).GetComponent<TextMesh> ().text = n ["CoinValue"].Value;
                }
            }
            // PlayerPrefs.GetInt returns 0 when the key is absent, so a save with no turn recorded
            // resumes at turn 0.
            GameManager._obj.nTurn = PlayerPrefs.GetInt ("SavedGameHighest" + suffix);
            // The player position key is built from the raw mode number, matching the explicit
            // "PlayerSavedPosition_0/1/2" keys written in GridToJSON. An absent key yields x = 0.
            Player._obj.SetPositionX (PlayerPrefs.GetFloat ("PlayerSavedPosition_" + mode));
        }


        /// <summary>
        /// Builds a fresh JSON object on every call. listIndex advances for every transform,
        /// including skipped ones, so keys can have gaps. For example, cells [brick, untagged
        /// object, AddBall(Clone)] give keys "0" and "2".
        /// </summary>
        void GridToJSON(List<Transform> cells,float playerPosX){
            int listIndex = 0;
            gridJson = new JSONObject ();

            foreach (Transform c in cells) {
                if (c.tag == Constants.HITABLE_TAG) {
                    gridJson.Add (listIndex.ToString (), Add_CellObject (listIndex, c.GetComponent<Cell> ()));
                } else if (c.tag == Constants.PICKABLE_TAG) {
                    // Pickups are matched by their exact clone name. A pickable object with any
                    // other name is left out of the save.
                    switch (c.name) {
                    case "AddCoin(Clone)":
                        gridJson.Add (listIndex.ToString (), Add_CoinObject(listIndex, c.GetComponent<AddCoin> ()));
                        break;
                    case "AddBall(Clone)":
                        gridJson.Add (listIndex.ToString (), Add_BallObject(listIndex, c.GetComponent<AddBall>()));
                        break;
                    }
                } else if (c.tag == Constants.ENDPICKABLE_TAG) {
                    switch (c.name) {
                    case "AddDoubleBall(Clone)":
                        gridJson.Add (listIndex.ToString (), Add_DoubleBallObject (listIndex, c.GetComponent<AddDoubleBall> ()));
                        break;
                    case "AddDoubleBounce(Clone)":
                        gridJson.Add (listIndex.ToString (), Add_DoubleBounceObject (listIndex, c.GetComponent<AddDoubleBounce> ()));
                        break;
                    case "AddHorizontalLaser(Clone)":
                        gridJson.Add (listIndex.ToString (), Add_HorizontalLaserObject(listIndex, c.GetComponent<AddHorizontalLaser> ()));
                        break;
                    case "AddVerticalLaser(Clone)":
                        gridJson.Add (listIndex.ToString (), Add_VerticalLaserObject(listIndex, c.GetComponent<AddVerticalLaser> ()));
                        break;
                    // The object name "AddRedirectionBall(Clone)" is serialized with Class
                    // "AddRedirection".
                    case "AddRedirectionBall(Clone)":
                        gridJson.Add (listIndex.ToString (), Add_RedirectionObject(listIndex, c.GetComponent<AddRedirection> ()));
                        break;
                    case "AddSkull(Clone)":
                        gridJson.Add (listIndex.ToString (), Add_SkullObject(listIndex, c.GetComponent<AddSkull> ()));
                        break;
                    }
                }
                listIndex++;
            }
            // Mode 0 writes the turn and grid under unsuffixed keys, while modes 1 and 2 append
            // "_1" and "_2". For any other mode the JSON is built but nothing is stored. Each
            // branch also resets that mode's AddExtraLine flag to 0.
            if (Utility._obj.modeSelected == 0) {
                PlayerPrefs.SetInt ("AddExtraLine_0", 0);
                PlayerPrefs.SetFloat ("PlayerSavedPosition_0", playerPosX);
                PlayerPrefs.SetInt ("SavedGameHighest", GameManager._obj.nTurn);
                PlayerPrefs.SetString ("GridJSON", gridJson.ToString ());
            } else if (Utility._obj.modeSelected == 1) {
                PlayerPrefs.SetInt ("AddExtraLine_1", 0);
                PlayerPrefs.SetFloat ("PlayerSavedPosition_1", playerPosX);
                PlayerPrefs.SetInt ("SavedGameHighest_1", GameManager._obj.nTurn);
                PlayerPrefs.SetString ("GridJSON_1", gridJson.ToString ());
            } else if (Utility._obj.modeSelected == 2) {
                PlayerPrefs.SetInt ("AddExtraLine_2", 0);
                PlayerPrefs.SetFloat ("PlayerSavedPosition_2", playerPosX);
                PlayerPrefs.SetInt ("SavedGameHighest_2", GameManager._obj.nTurn);
                PlayerPrefs.SetString ("GridJSON_2", gridJson.ToString ());
            }
        }

        /// <summary>
        /// Returns the serialized grid from the last GridToJSON call. It needs a save to have
        /// happened first, because gridJson is null before that.
        /// </summary>
        string JsonToCells(){
            return gridJson.ToString ();
        }

        #region Serialize to Json
        /// <summary>
        /// Bricks are the only entries with a real Count and a PrefabIndex from GetIndex.
        /// LoadSavedGame reads both of these fields back only for Class "Cell".
        /// </summary>
        JSONObject Add_CellObject(int _index, Cell _c){
            JSONObject obj = new JSONObject ();
            obj.Add ("ListIndex", _index);
            obj.Add ("Tag", _c.tag);
            obj.Add ("RowIndex", _c.rowIndex);
            obj.Add ("ColIndex", _c.colIndex);
            obj.Add ("Count", _c.Count);
            obj.Add ("Class", "Cell");
            obj.Add ("PrefabIndex", GetIndex (_c.name));
            obj.Add ("positionX", _c.transform.localPosition.x);
            obj.Add ("positionY", _c.transform.localPosition.y);

            return obj;
        }
        /// <summary>
        /// CoinValue keeps the first two characters of the coin's child TextMesh label. For
        /// example, "25" stays "25", and longer text is cut to its first two characters. A label
        /// shorter than two characters makes Substring throw.
        /// </summary>
        JSONObject Add_CoinObject(int _index, AddCoin _c){
            JSONObject obj = new JSONObject ();
            obj.Add ("ListIndex", _index);
            obj.Add ("Tag", _c.tag);
            obj.Add ("RowIndex", _c.rowIndex);
            obj.Add ("ColIndex", _c.colIndex);
            obj.Add ("Count", "0");
            obj.Add ("Class", "AddCoin");
            obj.Add ("PrefabIndex", "-1");
            obj.Add ("CoinValue",_c.transform.GetChild(0).GetComponent<TextMesh>().text.Substring(0, 2));
            obj.Add ("positionX", _c.transform.localPosition.x);
            obj.Add ("positionY", _c.transform.localPosition.y);
            return obj;
        }
        /// <summary>
        /// This and the following serializers write the same field set, with placeholder Count and
        /// PrefabIndex values. They differ only in the Class string, which LoadSavedGame passes to
        /// GameManager.PickupPrefab.
        /// </summary>
        JSONObject Add_BallObject(int _index, AddBall _c){
            JSONObject obj = new JSONObject ();
            obj.Add ("ListIndex", _index);
            obj.Add ("Tag", _c.tag);
            obj.Add ("RowIndex", _c.rowIndex);
            obj.Add ("ColIndex", _c.colIndex);
            obj.Add ("Count", "0");
            obj.Add ("Class", "AddBall");
            obj.Add ("PrefabIndex", "-1");
            obj.Add ("positionX", _c.transform.localPosition.x);
            obj.Add ("positionY", _c.transform.localPosition.y);
            return obj;
        }
        JSONObject Add_DoubleBallObject(int _index, AddDoubleBall _c){
            JSONObject obj = new JSONObject ();
            obj.Add ("ListIndex", _index);
            obj.Add ("Tag", _c.tag);
            obj.Add ("RowIndex", _c.rowIndex);
            obj.Add ("ColIndex", _c.colIndex);
            obj.Add ("Count", "0");
            obj.Add ("Class", "AddDoubleBall");
            obj.Add ("PrefabIndex", "-1");
            obj.Add ("positionX", _c.transform.localPosition.x);
            obj.Add ("positionY", _c.transform.localPosition.y);
            return obj;
        }
        JSONObject Add_DoubleBounceObject(int _index, AddDoubleBounce _c){
            JSONObject obj = new JSONObject ();
            obj.Add ("ListIndex", _index);
            obj.Add ("Tag", _c.tag);
            obj.Add ("RowIndex", _c.rowIndex);
            obj.Add ("ColIndex", _c.colIndex);
            obj.Add ("Count", "0");
            obj.Add ("Class", "AddDoubleBounce");
            obj.Add ("PrefabIndex", "-1");
            obj.Add ("positionX", _c.transform.localPosition.x);
            obj.Add ("positionY", _c.transform.localPosition.y);
            return obj;
        }
        JSONObject Add_HorizontalLaserObject(int _index, AddHorizontalLaser _c){
            JSONObject obj = new JSONObject ();
            obj.Add ("ListIndex", _index);
            obj.Add ("Tag", _c.tag);
            obj.Add ("RowIndex", _c.rowIndex);
            obj.Add ("ColIndex", _c.colIndex);
            obj.Add ("Count", "0");
            obj.Add ("Class", "AddHorizontalLaser");
            obj.Add ("PrefabIndex", "-1");
            obj.Add ("positionX", _c.transform.localPosition.x);
            obj.Add ("positionY", _c.transform.localPosition.y);
            return obj;
        }
        JSONObject Add_VerticalLaserObject(int _index, AddVerticalLaser _c){
            JSONObject obj = new JSONObject ();
            obj.Add ("ListIndex", _index);
            obj.Add ("Tag", _c.tag);
            obj.Add ("RowIndex", _c.rowIndex);
            obj.Add ("ColIndex", _c.colIndex);
            obj.Add ("Count", "0");
            obj.Add ("Class", "AddVerticalLaser");
            obj.Add ("PrefabIndex", "-1");
            obj.Add ("positionX", _c.transform.localPosition.x);
            obj.Add ("positionY", _c.transform.localPosition.y);
            return obj;
        }
        JSONObject Add_RedirectionObject(int _index, AddRedirection _c){
            JSONObject obj = new JSONObject ();
            obj.Add ("ListIndex", _index);
            obj.Add ("Tag", _c.tag);
            obj.Add ("RowIndex", _c.rowIndex);
            obj.Add ("ColIndex", _c.colIndex);
            obj.Add ("Count", "0");
            obj.Add ("Class", "AddRedirection");
            obj.Add ("PrefabIndex", "-1");
            obj.Add ("positionX", _c.transform.localPosition.x);
            obj.Add ("positionY", _c.transform.localPosition.y);
            return obj;
        }
        JSONObject Add_SkullObject(int _index, AddSkull _c){
            JSONObject obj = new JSONObject ();
            obj.Add ("ListIndex", _index);
            obj.Add ("Tag", _c.tag);
            obj.Add ("RowIndex", _c.rowIndex);
            obj.Add ("ColIndex", _c.colIndex);
            obj.Add ("Count", "0");
            obj.Add ("Class", "AddSkull");
            obj.Add ("PrefabIndex", "-1");
            obj.Add ("positionX", _c.transform.localPosition.x);
            obj.Add ("positionY", _c.transform.localPosition.y);
            return obj;
        }


        #endregion

        /// <summary>
        /// Maps a brick's name to its index in GameManager.brickPrefabs by taking the text before
        /// the first underscore. For example, "Triangle90(Clone)_7" gives "Triangle90(Clone)",
        /// which maps to 2. An unlisted prefix maps to -1. A name with no underscore makes IndexOf
        /// return -1, and Substring(0, -1) then throws.
        /// </summary>
        int GetIndex(string str){
            int _val = -1;
            switch (str.Substring (0, str.IndexOf ("_"))) {
            case "Square(Clone)":
                _val = 0;
                break;
            case "Triangle(Clone)":
                _val = 1;
                break;
            case "Triangle90(Clone)":
                _val = 2;
                break;
            case "Triangle180(Clone)":
                _val = 3;
                break;
            case "Triangle270(Clone)":
                _val = 4;
                break;
            default:
                _val = -1;
                break;
            }
            return _val;
        }
    }
}
