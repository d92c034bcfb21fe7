using UnityEngine;

public class Barrier : MonoBehaviour
{
    public Vector2 velocity = new Vector2(0, 3);

    private GameManager _gameManager;

    // Use this for initialization
    void Start()
    {
        _gameManager = FindObjectOfType<GameManager>();
        rigidbody2D.velocity = velocity;
    }

    // Update is called once per frame
    void Update()
    {
        // Once the game is over the body becomes kinematic, so physics no longer moves it.
        if (_gameManager.State == GameState.GameOver)
        {
            rigidbody2D.isKinematic = true;
        }
    }

    //Destroys object when it exits screen
    private void OnBecameInvisible()
    {
        // Removes barriers that have left the view so they do not pile up.
        Destroy(gameObject);
    }
}
