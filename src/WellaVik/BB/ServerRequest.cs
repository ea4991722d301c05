/*
 * Sends player data to one endpoint as ASCII-encoded JSON POST bodies, each run as a coroutine.
 * The three requests update the player's name, update their coin count, and fetch the current top
 * player for the selected mode. All of them post to updateEntryLink, which Start builds from
 * baseAddress plus the Android path. On success they set a flag or update GameManager and
 * UIManager; when a request reports an error, nothing is changed.
 */
using UnityEngine;
using System.Collections;

using System.Text;
using SimpleJSON;

namespace WellaVik.BB{

    public class ServerRequest : MonoBehaviour {

        public static ServerRequest _obj;
        public string baseAddress = string.Empty;
        public string updateEntryLink_android = string.Empty;
        public string updateEntryLink_ios = string.Empty;
        string updateEntryLink = string.Empty;
        public bool isNameUpdated;
        public bool isCoinsUpdated;

        void Awake()
        {
            // Keeps a single persistent instance across scene loads; any later duplicate destroys
            // its own GameObject.
            if(_obj!=null)
                GameObject.Destroy(gameObject);
            else
            {
                _obj = this;
                DontDestroyOnLoad(this);
            }
        }

        // Use this for initialization
        void Start () {
            // updateEntryLink stays empty until Start runs, so requests started before that go to
            // an empty URL.
            updateEntryLink = baseAddress+updateEntryLink_android;
        }

        public void UpdateNameToServer(){
            StartCoroutine (UpdateName ());
        }

        IEnumerator UpdateName(){
            JSONObject requestBody = new JSONObject();
            requestBody.Add("uid", SystemInfo.deviceUniqueIdentifier);
            requestBody.Add("pName", PlayerPrefs.GetString("m_pname"));

            // Encoding.ASCII turns any non-ASCII character in the player name into '?'.
            byte[] pData = System.Text.Encoding.ASCII.GetBytes(requestBody.ToString());

            // Passing a byte body to WWW makes it a POST; the yield waits until the response
            // arrives.
            WWW request= new WWW(updateEntryLink, pData );
            yield return request;

            if(request.error != null){
            }    else{
                isNameUpdated =true;
            }
        }

        public void UpdateCoinsToServer(){
            StartCoroutine (UpdateCoins ());
        }

        IEnumerator UpdateCoins(){
            JSONObject requestBody = new JSONObject();
            requestBody.Add("uid", SystemInfo.deviceUniqueIdentifier);
            requestBody.Add("pCoins", Utils.GetCoins());

            byte[] pData = System.Text.Encoding.ASCII.GetBytes(requestBody.ToString());

            WWW request= new WWW(updateEntryLink, pData );
            yield return request;

            if(request.error != null){
            }    else{
                JSONNode jsonDict = JSON.Parse(request.text);
                // Success is judged only by the absence of a transport error. The coin display is
                // refreshed only when a UIManager instance exists.
                isCoinsUpdated =true;
                if (UIManager._obj)
                    UIManager._obj.ShowCurrentCoins ();
          }
        }
        public void GetCurrentTopper(){
            StartCoroutine (GetTopper ());
        }
        IEnumerator GetTopper(){
            JSONObject requestBody = new JSONObject();
            requestBody.Add("uid", SystemInfo.deviceUniqueIdentifier);
            requestBody.Add("mode", Utility._obj.modeSelected);

            byte[] pData = System.Text.Encoding.ASCII.GetBytes(requestBody.ToString());

            WWW request= new WWW(updateEntryLink, pData );
            yield return request;

            if(request.error != null){
            }    else{
                JSONNode jsonDict = JSON.Parse(request.text);
                // Reads name, score and uid from the first element of the "topper" array in the
                // response.
                string pName = jsonDict["topper"][0]["name"].Value;
                string pScore = jsonDict["topper"][0]["highscore"].Value;
                string pUId = jsonDict["topper"][0]["uid"].Value;
                GameManager._obj._topper.t_name = pName;
                GameManager._obj._topper.t_score = pScore;
                GameManager._obj._topper.t_uid = pUId;
                // Comparing the top player's uid with this device's identifier tells the HUD
                // whether the local player holds the top spot.
                if(pUId==SystemInfo.deviceUniqueIdentifier){
                    UIManager._obj.SetHUDCurrentTopper (true);
                }else{
                    UIManager._obj.SetHUDCurrentTopper (false);
                }
            }
        }

    }
}
