/*
 * Runs the game flow. The game starts paused behind the start panel, and the buttons are wired to
 * start, retry and quit. Every frame it counts objects tagged Rabbit, Fox and Enemy for the UI
 * counters. Game over and win both show a panel and pause the game through Time.timeScale. Life
 * drops only through SetDamageFPS, and game over follows once Life reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class GameManager : MonoBehaviour
{
    public Button RetryButton;
    public Button PlayButton;
    public Button ExitButton;

    public GameObject GameOverPanel;
    public GameObject StartGamePanel;
    public GameObject WinPanel;

    public int Life;
    public GameObject HealthBar;

    public GameObject[] ArrayConigli;
    public GameObject[] ArrayVolpi;
    public GameObject[] ArrayOrsi;

    public Text RabbitCount;
    public Text FoxCount;
    public Text BearCount;

    void Start()
    {
        Life = 100;
        HealthBar.GetComponent<Slider>().value = Life;
        PanelStartGame();

        // collego click dei bottoni ai metodi
        RetryButton.onClick.AddListener(RetryGame);
        // Play is the only way to unpause after Start, because PanelStartGame sets the time scale
        // to 0.
        PlayButton.onClick.AddListener(StartGame);
        ExitButton.onClick.AddListener(EndGame);
    }

    void Update()
    {
        // se premo esc e start e gameover panel non attivi faccio restart
        if (Input.GetKeyDown(KeyCode.Escape) && !StartGamePanel.activeSelf && !GameOverPanel.activeSelf)
        {
            // Reloading the scene resets Life, the panels and every tagged object.
            RetryGame();
        }
        else if (Life <= 0) PanelGameOver();

        // The arrays are rebuilt every frame, so the Inspector contents are overwritten and the
        // counts follow objects as they are spawned or destroyed.
        ArrayConigli = GameObject.FindGameObjectsWithTag("Rabbit");
        ArrayVolpi = GameObject.FindGameObjectsWithTag("Fox");
        ArrayOrsi = GameObject.FindGameObjectsWithTag("Enemy");

        RabbitCount.text = ArrayConigli.Length.ToString();
        FoxCount.text = ArrayVolpi.Length.ToString();
        BearCount.text = ArrayOrsi.Length.ToString();

        // controllo quanti coniglolini ho sulla scena e sconfitta orso
        if (ArrayConigli.Length <= 0)
        {
            // Checked before the win condition, so if rabbits, foxes and bears all reach zero in
            // the same frame, the result is game over.
            PanelGameOver();
        }
        else if (ArrayOrsi.Length == 0 && ArrayVolpi.Length == 0)
        {
            // The player wins once both foxes and bears (tagged Enemy) are gone.
            WinGame();
        }
    }

    public void PanelStartGame()
    {
        Cursor.visible = true;
        StartGamePanel.SetActive(true);
        // A time scale of 0 freezes time-scaled motion, but Update still runs, so keys and UI
        // clicks keep working.
        Time.timeScale = 0;
    }
    public void PanelGameOver()
    {
        Cursor.visible = true;
        GameOverPanel.SetActive(true);
        Time.timeScale = 0;
    }
    private void RetryGame()
    {
        SceneManager.LoadScene("Forest");
    }
    private void WinGame()
    {
        Cursor.visible = true;
        WinPanel.SetActive(true);
        Time.timeScale = 0;
    }
    private void StartGame()
    {
        Cursor.visible = false;
        StartGamePanel.SetActive(false);
        Time.timeScale = 1;
    }
    private void EndGame()
    {
        // chiude gioco solo in build quindi
        Application.Quit();
    }

    public void SetDamageFPS()
    {
        // The integer Range excludes its maximum, so damage is 10 to 14; from 100, eight hits of
        // 14 leave Life at -12.
        int damage = Random.Range(10, 15);
        Life -= damage;
        HealthBar.GetComponent<Slider>().value = Life;
    }
}
