/*
 * Shows the instruction object only on the first play of a session. It stays for Delay seconds,
 * then the coroutine clears Visible and the next Update destroys the object; on later plays it is
 * destroyed on its first Update.
 */
using System.Collections;
using UnityEngine;

public class Instructions : MonoBehaviour
{
    private GameManager _gameManager;

    public bool Visible = true;
    public float Delay = 3;

    // Use this for initialization
    void Start()
    {
        _gameManager = FindObjectOfType<GameManager>();

        if (_gameManager.playsThisSession == 1)
        {
            StartCoroutine("InstructionsDelay");
        }
        else
        {
            Visible = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!Visible)
        {
            DestroyImmediate(gameObject);
        }
    }

    public IEnumerator InstructionsDelay()
    {
        yield return new WaitForSeconds(Delay);
        Visible = false;
    }
}
