using UnityEngine;

public class Cloud : MonoBehaviour {

	//Cloud speed
	public Vector2 velocity = new Vector2(0f,2f);

    private GameManager _gameManager;
	
	// Use this for initialization
	void Start () {	
        _gameManager = FindObjectOfType<GameManager>();
        rigidbody2D.velocity = velocity;
	}
	
	// Update is called once per frame
	void Update () {
        // On game over the cloud becomes kinematic, so physics stops moving it.
        if (_gameManager.State == GameState.GameOver)
        {
            rigidbody2D.isKinematic = true;
        }
	}

	//Destroy cloud when it exits screen
	void OnBecameInvisible () {
        // Removes clouds that have left the view.
        Destroy(gameObject);
	}
}
