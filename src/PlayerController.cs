/*
 * Moves the player sideways on each physics step and eases the sprite's tilt toward an angle
 * chosen from the strength of the move. Input comes from the accelerometer, or from the horizontal
 * axis when the accelerometer reading is exactly zero. A sound plays through GameManager's audio
 * manager when the direction reading changes, and nothing moves once the game is over.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float speed = 8f;
    public float rotationSpeed = 5f;
    private bool _keyboard = true;

    Vector3 dir = Vector3.zero;

    private int _direction;
    private GameManager _gameManager;
    private InGame _inGame;
    private float _spriteRotation;

    // Use this for initialization
    void Start()
    {
        _gameManager = FindObjectOfType<GameManager>();
        _inGame = FindObjectOfType<InGame>();
    }

    //Moves player sideways using the accelerometer or the left and right keys
    // and tilts the sprite in the direction of movement
    void FixedUpdate()
    {
        if (_gameManager.State == GameState.GameOver)
        {
            return;
        }

        // ACCELEROMETER controls
        dir.x = Input.acceleration.x;
        dir.z = 0;
        if (dir.sqrMagnitude > 1)
            dir.Normalize();
        // Scaling by the step time makes the thresholds below depend on it. With acceleration 0.6
        // and a 0.02 s step, dir.x is 0.012, which is above 0.011, so the tilt target is 70
        // degrees and p.x moves 0.096.
        dir *= Time.deltaTime;

        // Position
        Vector3 p = transform.position;
        if (dir.x == 0)
        {
            p.x += Input.GetAxis("Horizontal") * (Time.deltaTime * speed);
        }
        else
        {
            p.x += dir.x * speed;
            // Once any accelerometer reading is used, keyboard tilting stays off for the rest of
            // this object's life.
            _keyboard = false;
        }

        transform.position = p;

        // Only the hardest tilts (±3) and the level state (0) change the reading; intermediate
        // tilts keep the previous value. The sound therefore plays only on entering one of those
        // states.
        int directionReading = _direction;
        
        if (dir.x < -0.011) {
            _spriteRotation = -70f;
            directionReading = -3;
        } else if (dir.x > 0.011) {
            _spriteRotation = 70f;
            directionReading = 3;
        } else if (dir.x < -0.008) {
            _spriteRotation = -50f;
        } else if (dir.x > 0.008) {
            _spriteRotation = 50f;
        } else if ((Input.GetAxis("Horizontal") < 0f && _keyboard) || (dir.x < -0.005)) {
            _spriteRotation = -30f;
        } else if ((Input.GetAxis("Horizontal") > 0f && _keyboard) || (dir.x > 0.005)) {
            _spriteRotation = 30f;
        } else if ((Input.GetAxis("Horizontal") == 0f && _keyboard) || (dir.x > -0.003 && dir.x < 0.003)) {
            _spriteRotation = 0f;
            directionReading = 0;
        }

        if (directionReading != _direction)
        {
            _gameManager.audioManager.Moved();
            _direction = directionReading;
        }

        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0f, 0f, _spriteRotation), Time.deltaTime * rotationSpeed);
    }
}
