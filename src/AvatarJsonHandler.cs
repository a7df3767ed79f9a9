/*
 * Keeps an in-memory list of avatar frame placements, grouped by texture path, that is loaded
 * lazily from a JSON resource and rewritten to disk after each change. AddInfo finds the texture
 * entry, then the frame by name. It updates that frame, appends a new frame, or adds a new texture
 * entry, then saves the whole list. GetInfo does the same lookup and returns the stored frame or
 * null. Both load only while the list is empty, so an empty file is reread on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using JsonFx.Json;
using taldavio.Battle.Characters;
using UnityEngine.UI;

public class AvatarJsonHandler
{
    /// <summary>
    /// One texture's placements; AddInfo keeps frame names unique within frameList by updating a
    /// match instead of appending.
    /// </summary>
    public class avatarObj
    {
        public string texturePath;
        public List<avatarFrame> frameList = new List<avatarFrame> { };
    }

    /// <summary>
    /// Flat copy of a UnitFrame: x and y come from the offset's x and y, xs and ys from its z and
    /// w, and each color is split into four plain floats.
    /// </summary>
    [Serializable]
    public class avatarFrame
    {
        public string name;
        public float x;
        public float y;
        public float xs;
        public float ys;
        public bool greyScale;
        public bool gradient;
        public float height;
        public float c1_r;
        public float c1_g;
        public float c1_b;
        public float c1_a;
        public float c2_r;
        public float c2_g;
        public float c2_b;
        public float c2_a;
    }

    /// <summary>
    /// Shared cache for all callers; an empty list is treated as not yet loaded.
    /// </summary>
    public static List<avatarObj> avatarInfoList = new List<avatarObj> { };

    public static void AddInfo(string texPath, Shader_TransScaleUpdater.UnitFrame frame)
    {
        // Lazy load; LoadFromJson clears the list first, so nothing is duplicated.
        if (avatarInfoList.Count <= 0)
            LoadFromJson();
        // The first entry whose path matches wins; later duplicates are never reached.
        foreach (avatarObj av in avatarInfoList)
        {
            if (av.texturePath == texPath)
            {
                for (int i = 0; i < av.frameList.Count; i++)
                {
                    // Matching frame: every field is overwritten, the list is saved and the method
                    // returns.
                    if (av.frameList[i].name == frame.m_Name)
                    {
                        av.frameList[i].x = frame.m_Offset.x;
                        av.frameList[i].y = frame.m_Offset.y;
                        av.frameList[i].xs = frame.m_Offset.z;
                        av.frameList[i].ys = frame.m_Offset.w;
                        // Convert.ToBoolean on a float is true for any nonzero value, so 1.0 gives
                        // true and 0 gives false.
                        av.frameList[i].greyScale = Convert.ToBoolean(frame.m_Booleans.x);
                        av.frameList[i].gradient = Convert.ToBoolean(frame.m_Booleans.y);
                        av.frameList[i].height = frame.m_ImageHeight;
                        av.frameList[i].c1_r = frame.m_FirstColor.r;
                        av.frameList[i].c1_g = frame.m_FirstColor.g;
                        av.frameList[i].c1_b = frame.m_FirstColor.b;
                        av.frameList[i].c1_a = frame.m_FirstColor.a;
                        av.frameList[i].c2_r = frame.m_SecondColor.r;
                        av.frameList[i].c2_g = frame.m_SecondColor.g;
                        av.frameList[i].c2_b = frame.m_SecondColor.b;
                        av.frameList[i].c2_a = frame.m_SecondColor.a;
                        SaveToJson();
                        return;
                    }
                }
                // Texture known but frame name new: the frame is appended to that texture's list.
                avatarFrame nf = new avatarFrame();
                nf.name = frame.m_Name;
                nf.x = frame.m_Offset.x;
                nf.y = frame.m_Offset.y;
                nf.xs = frame.m_Offset.z;
                nf.ys = frame.m_Offset.w;
                nf.greyScale = Convert.ToBoolean(frame.m_Booleans.x);
                nf.gradient = Convert.ToBoolean(frame.m_Booleans.y);
                nf.height = frame.m_ImageHeight;
                nf.c1_r = frame.m_FirstColor.r;
                nf.c1_g = frame.m_FirstColor.g;
                nf.c1_b = frame.m_FirstColor.b;
                nf.c1_a = frame.m_FirstColor.a;
                nf.c2_r = frame.m_SecondColor.r;
                nf.c2_g = frame.m_SecondColor.g;
                nf.c2_b = frame.m_SecondColor.b;
                nf.c2_a = frame.m_SecondColor.a;
                av.frameList.Add(nf);
                SaveToJson();
                return;
            }
        }

        // No texture matched, so a new entry with this single frame is added.
        avatarObj newAvatarObj = new avatarObj();
        avatarFrame newAvatarFrame = new avatarFrame();
        newAvatarFrame.name = frame.m_Name;
        newAvatarFrame.x = frame.m_Offset.x;
        newAvatarFrame.y = frame.m_Offset.y;
        newAvatarFrame.xs = frame.m_Offset.z;
        newAvatarFrame.ys = frame.m_Offset.w;
        newAvatarFrame.greyScale = Convert.ToBoolean(frame.m_Booleans.x);
        newAvatarFrame.gradient = Convert.ToBoolean(frame.m_Booleans.y);
        newAvatarFrame.height = frame.m_ImageHeight;
        newAvatarFrame.c1_r = frame.m_FirstColor.r;
        newAvatarFrame.c1_g = frame.m_FirstColor.g;
        newAvatarFrame.c1_b = frame.m_FirstColor.b;
        newAvatarFrame.c1_a = frame.m_FirstColor.a;
        newAvatarFrame.c2_r = frame.m_SecondColor.r;
        newAvatarFrame.c2_g = frame.m_SecondColor.g;
        newAvatarFrame.c2_b = frame.m_SecondColor.b;
        newAvatarFrame.c2_a = frame.m_SecondColor.a;
        newAvatarObj.frameList.Add(newAvatarFrame);
        newAvatarObj.texturePath = texPath;
        avatarInfoList.Add(newAvatarObj);
        // Every AddInfo path ends in a full rewrite of the file, not just the changed entry.
        SaveToJson();
    }

    public static avatarFrame GetInfo(string texPath, string frameName)
    {
        if(avatarInfoList.Count <= 0 || avatarInfoList == null)
            LoadFromJson();
        foreach (avatarObj av in avatarInfoList)
        {
            // Logs every texture comparison, so lookups against a large list produce many log
            // lines.
            D.Log("compairng: " + texPath + " vs " + av.texturePath);
            if (av.texturePath == texPath)
            {
                for (int i = 0; i < av.frameList.Count; i++)
                {
                    D.Log("in. comparing: " + av.frameList[i].name + " vs " + frameName);
                    if (av.frameList[i].name == frameName)
                    {
                        return av.frameList[i];
                    }
                }
            }
        }
        // Reached when either the texture or the frame name is absent; callers must handle null.
        return null;
    }

    public static void SaveToJson()
    {
        string json = JsonWriter.Serialize(avatarInfoList);
        // The relative path resolves against the process working directory and overwrites the file
        // completely.
        File.WriteAllText("Assets/Resources/jsons/AvatarPlacement.json.txt", json);
        D.Log(string.Format("{0}", json));
    }

    static void LoadFromJson()
    {
        // Clearing first makes a reload replace the cache instead of appending to it.
        avatarInfoList.Clear();
        DownloadManager.loadResourceFile("jsons/AvatarPlacement.json", "AvatarPlacement");
        string JsonString = DownloadManager.getTextFromFile("AvatarPlacement");
        D.Log("loaded: " + JsonString);
        // The file holds a JSON array of avatarObj; each element is copied into the shared list.
        avatarObj[] loadedObjs = JsonReader.Deserialize<avatarObj[]>(JsonString);
        for (int i = 0; i < loadedObjs.Length; i++)
        {
            avatarInfoList.Add(loadedObjs[i]);
        }
    }
}
