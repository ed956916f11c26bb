/*
 * Keeps one persistent object alive across scene loads and runs two one-minute polling coroutines
 * on it. One returns the user to the Login scene once the session expiry has passed. The other
 * fetches per-scene use counts from the server, replaces the shared in-memory table and hands the
 * changed entries to a worker thread that writes them to the local database.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

public class ApplicationController : MonoBehaviour {
    public static ApplicationController Init;
    private System.Threading.Thread UpdateClick;

    /// <summary>
    /// The object is created only while Init is null, so repeated calls reuse the first instance,
    /// and DontDestroyOnLoad keeps its coroutines running through scene changes.
    /// </summary>
    public static void CreatApplicationController() {
        if (Init == null) {
            GameObject temp = new GameObject();
            temp.AddComponent<ApplicationController>();
            temp.name = "ApplicationController";
            Init = temp.GetComponent<ApplicationController>();
            DontDestroyOnLoad(temp);
        }
    }

    void Start() {
        StartCoroutine("GetUserExpirationTime");
        StartCoroutine("GetSceneClickCount");
    }

    private IEnumerator GetUserExpirationTime() {
        yield return new WaitForSeconds(60);
        // On expiry it loads Login and destroys this object, which stops both loops and aborts any
        // writer thread through OnDestroy.
        if (UserDataHelper.ExpirationTime < DateTime.Now) {
            SceneManager.LoadScene("Login");
            Destroy(this.gameObject);
        } else {
            yield return StartCoroutine("GetUserExpirationTime");
        }
    }

    IEnumerator GetSceneClickCount() {
        yield return new WaitForSeconds(60);
        WWWForm message = new WWWForm();
        message.AddField("a", "sceneuse");
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        if (string.IsNullOrEmpty(NetworkObject.error)) {
            XmlDocument XDT = new XmlDocument();
            XDT.LoadXml(NetworkObject.text);
            // Each child of the root note element must carry id and usenum attributes, and Add
            // throws on a duplicate id.
            XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
            Hashtable SceneCountList = new Hashtable();
            Hashtable UpdateList = new System.Collections.Hashtable();
            foreach (XmlNode node in nodes) {
                SceneCountList.Add(node.Attributes["id"].Value, node.Attributes["usenum"].Value);
                // Only counts that differ from the in-memory table, or that it does not hold yet,
                // are written to the local database.
                if (node.Attributes["usenum"].Value != Convert.ToString(GlobeClass.SceneClicks[node.Attributes["id"].Value])) {
                    UpdateList.Add(node.Attributes["id"].Value, node.Attributes["usenum"].Value);
                }
            }
            // The field keeps the last started thread so that OnDestroy can abort it.
            UpdateClick = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(UpdateSceneClick));
            UpdateClick.Start(UpdateList);
            GlobeClass.SceneClicks = SceneCountList;
        }
        NetworkObject.Dispose();
        // The next pass starts whether or not the request succeeded.
        StartCoroutine("GetSceneClickCount");
    }

    void UpdateSceneClick(object List) {
        DataHelper DHelper = new DataHelper();
        Hashtable SceneCountList = (Hashtable)List;
        try {
            foreach (DictionaryEntry SceneCount in SceneCountList) {
                DHelper.UpdateSceneClick(SceneCount.Key.ToString(), SceneCount.Value.ToString());
            }
        } finally {
            // The connection is closed even when an update throws.
            DHelper.SqlConn.Close();
        }
    }

    void OnDestroy() {
        if (UpdateClick != null) {
            UpdateClick.Abort();
        }
    }
}
