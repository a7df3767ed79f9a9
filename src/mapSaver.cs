/*
 * Saves the hex map to a web backend when the scene starts. SaveMap first posts a map ID check. It
 * then gathers every object tagged mapNode, builds a JSON tiles string by hand, posts it with
 * worldID 1, and calls SendHexBuildings. Each request is awaited by looping on isDone, which holds
 * the calling frame until the response arrives. Errors are only logged and never stop the later
 * steps.
 */
using UnityEngine; 
using System.Collections.Generic; 

public class mapSaver: MonoBehaviour { 
    private WWWForm post; 
    private WWW wSend; 
    List <Hex>hexList; 
    private string host = "203.0.113.10";
    private int port = 9964;

    void Awake() 
    { 
        
    } 
         
    void Start () { 
        SaveMap();
    } 
     
    public void SaveMap() 
    { 
 
        // The map ID is fixed at 1, and the check's result is only logged; it does not change what
        // gets saved.
        int mapID = 1;
        WWWForm form = new WWWForm();

        //check MapID
        form.AddField("mapID", mapID);
        WWW mapIDCheck = new WWW("http://dev.example/admin/HexWorldEditor/LH_hexMapIDCheck.php", form);
        while(!mapIDCheck.isDone){

        }
        
        if(mapIDCheck.error != null){
            D.Log(mapIDCheck.error);
        }else{
            D.Log("map ID check done: mapid: "+mapID);
        }

        GameObject[] gos = GameObject.FindGameObjectsWithTag( "mapNode" );

        hexList = new List<Hex>(); 
 
        foreach(GameObject go in gos) 
        { 
            // Adds one entry per tagged object, in the order returned by FindGameObjectsWithTag.
            hexList.Add(go.GetComponent<Hex>()); 
        } 
         
        string data = string.Empty;

        string finalString = "{\"tiles\": [";
        // Separator flag: a comma goes before every tile except the first, so two tiles give
        // {"tiles": [{...},{...}]}.
        bool firstInjection = true;
        foreach(Hex h in hexList){
            data = "{\"nodeID\":"+h.nodeID+",\"mapID\":"+h.hexMap+",";
            data += "\"isConquered\":"+h.isConquered+",";
            // The flag enum is sent as its integer value.
            data += "\"flag\":"+(int)h.currFlagType+",";
            data += "\"zone\": "+h.zone+",";
            // building and buildingLvl are written as 1 for every tile.
            data += "\"building\": "+1+",";
            data += "\"buildingLvl\": "+1+"}";
            if(!firstInjection){
                finalString += ",";
            }  
            finalString += data;
            firstInjection = false;
 
        }  
     
     
        finalString += "]}";  

        D.Log("finalString::: "+finalString);
  
        post = new WWWForm(); 
                        
        post.AddField("tiles", finalString); 

        post.AddField("worldID", 1);

        wSend = new WWW("http://dev.example/admin/HexWorldEditor/LH_saveHexMap.php", post); 
        while(!wSend.isDone){
            
        }
        D.Log("send complete:: "); 
        if(wSend.error != null){
            D.Log(wSend.error); 
        }else{
            D.Log("Response:: "+wSend.text); 
        }

        SendHexBuildings();
    } 
    /// <summary>
    /// Builds the same comma-joined JSON shape under hexB from hexID/bID pairs. Because the list is
    /// created empty here, the Count check skips the request.
    /// </summary>
    private void SendHexBuildings(){
        List < KeyValuePair <int, int>> havenBuildings = new List < KeyValuePair <int, int>> ();

        if(havenBuildings.Count > 0){
            
         

            bool firstInjection = true;

            string finalString = "{\"hexB\": [";
            string data = string.Empty;
            foreach(KeyValuePair<int, int> kvp in havenBuildings){
                data = "{\"hexID\":"+kvp.Key+",\"bID\":"+kvp.Value+"}";    
                if(!firstInjection){
                  finalString += ",";
                }  
                finalString += data;
                firstInjection = false;       
            }   

            finalString += "]}";  
            
            post = new WWWForm(); 
                            
            post.AddField("hexB", finalString); 

            wSend = new WWW("http://dev.example/admin/HexWorldEditor/hexBuildingSave.php", post); 
            while(!wSend.isDone){
                
            }
            
            if(wSend.error != null){
                D.Log(wSend.error); 
            }else{
                D.Log("Response:: "+wSend.text); 
            }
        }
    }
	
} 
