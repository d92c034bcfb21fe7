/*
 * Caches 100x100 Facebook profile pictures as JPEG files under the persistent data folder, one
 * file per profile id. GetPhoto is a coroutine. A cached file less than five days old is decoded
 * straight from disk; otherwise the picture is downloaded, saved over the old file and passed to
 * the callback. ClearCache deletes every cached file.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Linq;
public class CacheService : MonoBehaviour {
	
	string _fbId;
	/// <summary>
	/// The constructor creates this folder if it is missing, so later writes can assume it exists.
	/// </summary>
	string _cacheFolderPath = Path.Combine(Application.persistentDataPath, "_cache");        

    public CacheService() {
        Debug.Log(Application.persistentDataPath);
        if (!Directory.Exists(_cacheFolderPath)) {
            Directory.CreateDirectory(_cacheFolderPath);
        }
    }
    	
    public IEnumerator GetPhoto(Action<Texture2D> callback, string profileId) {
		_fbId = profileId;
		var path = Path.Combine(_cacheFolderPath, _fbId + ".jpg");
        Texture2D texture;
        if (File.Exists(path)) {                        
			// A cached file written in the last 5 days is decoded without any network request.
			if (File.GetLastWriteTimeUtc(path) > DateTime.UtcNow.AddDays(-5)) {
				// The 100x100 size is only a starting size; LoadImage resizes the texture to the
				// decoded image.
				texture = new Texture2D(100, 100, TextureFormat.RGB24, false);
				texture.LoadImage(ReadImage(path));
				callback(texture);
                yield break;
			}
		}

        var www = new WWW(string.Format("http://graph.facebook.com/{0}/picture?width=100&height=100", _fbId));
        yield return www;
        // An empty download writes no file and calls back nothing, so the caller keeps whatever
        // image it already shows.
        if(www.bytes.Length > 0) {
            texture = www.texture;
            SaveImage(texture.EncodeToJPG(), path);
            callback(texture);
        }
	}

    public void ClearCache() {	                
        var folder = new DirectoryInfo(_cacheFolderPath);            
        foreach (var file in folder.GetFiles())
        {            
            file.Delete();            
        }
        // Lists the folder again so the log reports whether any file survived the deletion loop.
        Debug.Log("Clean " + (folder.GetFiles().Any() ? "Failed" : "Success"));
    }  

    private void SaveImage(byte[] data, string path)
    {        
		using(var stream = File.Open(path, FileMode.Create))
        {
			using(var writer = new BinaryWriter(stream))
            {
				writer.Write(data);
            }
		}
    }

    private byte[] ReadImage(string path)
    {	        
        using(var stream = File.Open(path, FileMode.Open))
        {
			using(var reader = new BinaryReader(stream))
            {                
				return reader.ReadBytes((int)stream.Length);
            }
		}
    }
}
