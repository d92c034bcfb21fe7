/*
 * Shows one podium entry. The photo goes on this object's mesh, and the name and score go on a
 * child "Name" text mesh and its "Shadow" copy. Setting ProfileId drives the whole display. An
 * empty id hides the photo and blanks the text. A new id starts a CacheService coroutine, and the
 * renderer is enabled when the photo arrives.
 */
using UnityEngine;

public class PodiumImage : MonoBehaviour {
	
	private string _profileId;
	private string _name;
	private CacheService _cacheService;	
    
	void Start () {        		
        _cacheService = new CacheService();		
	}
	
	public string ProfileId {
        get { return _profileId; }
	    set 
        { 
            if(value == string.Empty)   {
                _profileId = string.Empty;                
                ClearPhoto();
                return;
            }

            // Name and Score must be set before ProfileId, because the text is written here from
            // their current values.
            SetName(Name, Score);
            // The photo is fetched only when the id changes; setting the same id again refreshes
            // the text only.
            if (_profileId != value)
            {
                StartCoroutine(_cacheService.GetPhoto(LoadImage, value));
            }
            
            _profileId = value;
        }
	}
    
    public int? Score { get; set; }

    public string Name
    {
        get
        {
            if (_name.Length <= 10) {
                return _name;
            }
            else {
                // Names longer than 10 characters keep the first six and the last two, so
                // "Christopher" becomes "Christ.. er".
                return _name.Substring(0, 6) + ".. " + _name.Substring(_name.Length - 2, 2);                
            }
        }
        set { _name = value; }
    }

    public void Clear()
    {
        // ProfileId is cleared first, which blanks the text and hides the photo before the name
        // and score are reset.
        ProfileId = string.Empty;
        Name = string.Empty;
        Score = null;
    }

    private void LoadImage(Texture2D texture)
    {
        renderer.material.mainTexture = texture;
        if (texture != null)
        {
            GetComponent<MeshRenderer>().enabled = true;
        }
    }

    private void SetName(string playersName, int? score)
    {
        Transform nameMesh = transform.Find("Name");
        var nameString = string.Format("{0}\n{1}", playersName, score);
        nameMesh.GetComponent<TextMesh>().text = nameString;        
        nameMesh.Find("Shadow").GetComponent<TextMesh>().text = nameString;        
    }

    private void ClearPhoto()
    {
        SetName(string.Empty, null);
        GetComponent<MeshRenderer>().enabled = false;
    }
}
