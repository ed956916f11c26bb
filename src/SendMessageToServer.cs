/*
 * Reports scene opens and product clicks to the server through one lazily created persistent
 * object that runs each request as a coroutine. A successful scene report stores the open-scene id
 * the server returns, which later product reports send along, and bumps that scene's click count
 * in memory and in the local database.
 */
using UnityEngine;
using System.Collections;

public class SendMessageToServer : MonoBehaviour {
    public static SendMessageToServer STS;
    public string OpenSceneId = string.Empty;

    /// <summary>
    /// The static entry points call this while STS is null, so callers need not create the object
    /// first.
    /// </summary>
    public static void Init() {
        if (STS == null) {
            GameObject stsObject = new GameObject("STSObject");
            stsObject.AddComponent<SendMessageToServer>();
            DontDestroyOnLoad(stsObject);
            STS = stsObject.GetComponent<SendMessageToServer>();
        }
    }

    public static void SendSceneMessage(string Scene_id) {
        if (STS == null) {
            Init();
        }
        STS.SceneClick(Scene_id);
    }

    public void SceneClick(string Scene_id) {
        StartCoroutine(Scene_Click(Scene_id));
    }

    IEnumerator Scene_Click(string Scene_id) {
        WWWForm message = new WWWForm();
        message.AddField("a", "openscenenum");
        message.AddField("username", UserDataHelper.User_Name);
        message.AddField("sceneid", Scene_id);
        message.AddField("brandid", UserDataHelper.Brand);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        if (string.IsNullOrEmpty(NetworkObject.error)) {
            // A reply such as "1*57" splits into ["1", "57"] and sets OpenSceneId to "57"; any
            // other shape changes nothing.
            string[] Result = NetworkObject.text.Split('*');
            if (Result.Length == 2 && Result[0] == "1") {
                OpenSceneId = Result[1];
                if (GlobeClass.SceneClicks.Contains(Scene_id)) {
                    // Counts are stored as strings, so "4" is parsed, incremented and stored back
                    // as "5", and ids missing from the table are not added.
                    GlobeClass.SceneClicks[Scene_id] = (int.Parse(GlobeClass.SceneClicks[Scene_id].ToString()) + 1).ToString();
                }
                DataHelper.AddSceneClick(Scene_id);
            }
        }
    }

    public static void SendProductMessage(string Product_Id) {
        if (STS == null) {
            Init();
        }
        STS.ProductClick(Product_Id);
    }

    public void ProductClick(string Product_Id) {
        StartCoroutine(Product_Click(Product_Id));
    }

    IEnumerator Product_Click(string Product_Id) {
        WWWForm message = new WWWForm();
        message.AddField("a", "productclick");
        message.AddField("username", UserDataHelper.User_Name);
        // This sends the id from the last successful scene report, or an empty string if there was
        // none, and the reply is never read.
        message.AddField("sceneid", OpenSceneId);
        message.AddField("productid", Product_Id);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
    }
}
