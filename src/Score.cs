using UnityEngine;

public class Score : MonoBehaviour
{
    private GameManager _gameManager;

    // Use this for initialization
    void Start()
    {
        _gameManager = FindObjectOfType<GameManager>();
        // Puts the score 60 pixels in from the top-left corner and 9 units in front of the camera.
        Vector3 position = Camera.main.ScreenToWorldPoint(new Vector3(60, (Screen.height - 60f), 9));
        transform.position = position;
    }

    // Update is called once per frame
    void Update()
    {
        //Update score level
        GetComponent<TextMesh>().text = _gameManager.score.ToString();
    }
}
