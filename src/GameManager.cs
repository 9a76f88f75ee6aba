/*
 * Runs the game's state machine and persists across scenes. SwitchState stores gameState and then
 * BeginState acts on it: toggling panels, loading the play scene and saving the highscore to
 * PlayerPrefs. Other scripts read gameState and add to score, and Update shows the score while
 * Playing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Only Menu, Play and GameOver have actions in BeginState; the other states just set
    /// gameState.
    /// </summary>
    public enum GameState
    {
        Menu,
        Play,
        Playing,
        GameOver,
        Highscore,
        Restart,
        Quit
    }

    public GameState gameState;
    public GameObject panelMenu;
    public GameObject panelHUD;
    public GameObject panelGameOver;
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI highscoreText;
    public TextMeshProUGUI gameoverScoreText;
    public TextMeshProUGUI gameoverHighscoreText;
    public AudioSource sfxMenu;
    public int score;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        SwitchState(GameState.Menu);
        // PlayerPrefs.GetInt returns 0 for a missing key, so the menu opened just above already
        // shows 0 on first run.
        if (!PlayerPrefs.HasKey("highscore"))
        {
            PlayerPrefs.SetInt("highscore", 0);
        }
    }

    void Start()
    {
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void Play()
    {
        sfxMenu.Play();
        SwitchState(GameState.Play);
    }

    public void Menu()
    {
        sfxMenu.Play();
        SwitchState(GameState.Menu);
    }

    void Update()
    {
        switch (gameState)
        {
            case GameState.Playing:
                scoreText.text = "$" + score.ToString();
                break;
        }
    }

    public void SwitchState(GameState _newState)
    {
        EndState();
        gameState = _newState;
        BeginState();
    }

    private void BeginState()
    {
        switch (gameState)
        {
            case GameState.Menu:
                panelHUD.SetActive(false);
                panelMenu.SetActive(true);
                panelGameOver.SetActive(false);
                // The highscore is read on each entry to Menu, so it reflects the latest save.
                highscoreText.text = "HIGHSCORE: $" + PlayerPrefs.GetInt("highscore").ToString();
                break;
            case GameState.Play:
                panelHUD.SetActive(true);
                panelMenu.SetActive(false);
                panelGameOver.SetActive(false);
                foreach (Car car in FindObjectsOfType<Car>())
                {
                    Destroy(car);
                }
                // Loads scene build index 1, then immediately switches on to Playing through a
                // nested SwitchState.
                SceneManager.LoadScene(1);
                SwitchState(GameState.Playing);
                // The reset runs after the nested switch returns, when gameState is already
                // Playing.
                score = 0;
                break;
            case GameState.GameOver:
                panelHUD.SetActive(false);
                // The stored highscore is only overwritten when beaten; the panel then shows both
                // values.
                if (score > PlayerPrefs.GetInt("highscore"))
                {
                    PlayerPrefs.SetInt("highscore", score);
                }
                gameoverScoreText.text = "SCORE: $" + score.ToString();
                gameoverHighscoreText.text = "HIGHSCORE: $" + PlayerPrefs.GetInt("highscore").ToString();
                panelGameOver.SetActive(true);
                break;
        }
    }

    private void EndState()
    {
    }
}
