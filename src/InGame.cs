using System.Collections;
using UnityEngine;

/// <summary>
/// The InGame scene's own script: starts a play, makes barriers and clouds below the view while
/// playing, and on game over keeps a new best and shows the dialog and, when signed out, the toast.
/// </summary>
public class InGame : MonoBehaviour
{
    public GameObject BarrierPrefab;
    public GameObject CloudPrefab;
    public float BarrierInterval = 2f;
    public float CloudInterval = 3f;

    private GameManager _gameManager;
    private Modal _modal;

    void Start()
    {
        _gameManager = FindObjectOfType<GameManager>();
        _modal = new Modal(_gameManager);
        _gameManager.State = GameState.Playing;
        _gameManager.score = 0;
        _gameManager.playsThisSession++;

        if (_gameManager.EnableAds && _gameManager.adBanner != null)
        {
            _gameManager.adBanner.Visible = true;
        }

        StartCoroutine(Spawn(BarrierPrefab, BarrierInterval));
        StartCoroutine(Spawn(CloudPrefab, CloudInterval));
    }

    // Every interval while playing, a copy of the prefab appears below the view at a random x.
    IEnumerator Spawn(GameObject prefab, float interval)
    {
        for (; ; )
        {
            yield return new WaitForSeconds(interval);
            if (_gameManager.State != GameState.Playing)
            {
                yield break;
            }
            var position = Camera.main.ScreenToWorldPoint(new Vector3(Random.Range(0f, Screen.width), -100f, 10f));
            Instantiate(prefab, position, Quaternion.identity);
        }
    }

    public void GameOver()
    {
        _gameManager.GameOver();

        // Only a new best is kept. It is synced when signed in.
        if (_gameManager.score > _gameManager.HighScore)
        {
            _gameManager.HighScore = _gameManager.score;
            if (FB.IsLoggedIn)
            {
                _gameManager.SyncScore(FB.UserId);
            }
        }
    }

    void OnGUI()
    {
        if (_gameManager.State != GameState.GameOver)
        {
            return;
        }
        GUI.matrix = Common.matrix;
        _modal.ShowDialog("Score: " + _gameManager.score, 400, () => Application.LoadLevel("Menu"), () => Application.LoadLevel("InGame"));
        if (!FB.IsLoggedIn)
        {
            _modal.ShowToast();
        }
    }
}
