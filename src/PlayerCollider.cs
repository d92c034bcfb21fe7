using UnityEngine;
using System.Collections;

public class PlayerCollider : MonoBehaviour
{
    private GameManager _gameManager;
    private InGame _inGame;

    // Use this for initialization
    void Start()
    {
        _gameManager = FindObjectOfType<GameManager>();
        _inGame = FindObjectOfType<InGame>();
    }

    // Draw message during Game Over
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Any solid collision ends the game.
        _inGame.GameOver();

        StartCoroutine(Crash());
    }

    //Increases score when object pass through collider
    void OnTriggerExit2D(Collider2D other)
    {
        // Each trigger the player leaves adds one point.
        _gameManager.score++;
    }

    //Shows game over if player goes off screen
    void OnBecameInvisible()
    {
        // Guards against a second game over when the player falls off screen after crashing.
        if (_gameManager.State == GameState.Playing)
        {
            _inGame.GameOver();
        }
    }

    IEnumerator Crash()
    {
        // Disables the collider so the crash cannot collide again.
        collider2D.enabled = false;

        transform.parent.rotation = Quaternion.identity;

        rigidbody2D.AddForce(new Vector2(0, 300));

        //Don't wait forever, game, unlike life, is fairly short!  :) 
        yield return new WaitForSeconds(0.2f);

        // An upward kick, then a stronger downward push 0.2 s later, drops the player off screen.
        rigidbody2D.AddForce(new Vector2(0, -800));
    }
}
