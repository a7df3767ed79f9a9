/*
 * Sends log messages to an HTTP upload endpoint as form posts carrying the user id, numeric log
 * type, message and stack trace. The component registers itself as Unity's log callback in Awake
 * and persists across scenes. That callback and Write post only when the local serverLogging
 * setting is on. OnlyServerLog always posts, through a coroutine on the lazily created instance
 * that waits for the request and reports its error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ServerLog : MonoBehaviour {

    static private ServerLog m_Instance = null;

    void Awake()
    {
        // A newer instance replaces the previous one and takes over the log callback.
        if (m_Instance != null)
        {
            DestroyImmediate(m_Instance);
            m_Instance = null;
        }

        DontDestroyOnLoad(gameObject);
        Application.RegisterLogCallback(new Application.LogCallback(LogCallback));
        m_Instance = this;
    }

    static public ServerLog Instance
    {
        get
        {
            // AddComponent runs Awake, which registers the callback and sets m_Instance before it
            // is assigned here.
            if (m_Instance == null)
            {
                GameObject obj = new GameObject("ServerLog");
                if (obj != null)
                {
                    m_Instance = obj.AddComponent<ServerLog>();
                }            
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Takes the same path as Unity's callback, so it honours the serverLogging setting too.
    /// </summary>
    static public void Write(string condition, string message, LogType type)
    {
        LogCallback(condition, message, type);
    }

    static private void LogCallback(string condition, string stacktrace, LogType type)
    {
        if (taldavio.Local.LocalSettings.serverLogging)
        {
            string uploadURL = "http://devlogs.example/admin/log/upload.php";

            WWWForm form = new WWWForm();

            form.AddField("userID", statHold.userID);
            form.AddField("logType", ((int)type).ToString());
            form.AddField("output", condition);
            form.AddField("stacktrace", stacktrace);
            
            // The request is started and not awaited; its result is not checked.
            WWW www = new WWW(uploadURL, form);
        }
    }
    
    static public void OnlyServerLog(object condition, object stacktrace, LogType type)
    {
        ServerLog instance = ServerLog.Instance;
        if (instance != null) instance.StartCoroutine(instance.SendLog(condition, stacktrace, type));
    }

    public IEnumerator SendLog(object condition, object stacktrace, LogType type)
    {
        string uri_string = "http://devlogs.example/admin/log/upload.php";
        string condition_string = string.Empty;
        // Null arguments are sent as empty strings.
        if (condition != null)
        {
            condition_string = condition.ToString();
        }

        string stacktrace_string = string.Empty;
        if (stacktrace != null)
        {
            stacktrace_string = stacktrace.ToString();
        }

        WWWForm form = new WWWForm();
        form.AddField("userID", statHold.userID);
        form.AddField("logType", ((int)type).ToString());
        form.AddField("output", condition_string);
        form.AddField("stacktrace", stacktrace_string);

        WWW www = new WWW(uri_string, form);

        // Polls once per frame until the request finishes.
        while(!www.isDone)
        {
            yield return null;
        }

        if(www.error != null)
        {
            Debug.LogError(www.error);
        }
    }
}
