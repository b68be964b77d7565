using MimeZa;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The boot scene's script: keeps itself and the UI root across loads, starts the SDK, shows the menu
/// whenever "main" has loaded and goes back to "main" from "empty".
/// </summary>
public class Launcher : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(Instantiate(Resources.Load<GameObject>("UI/UiRoot")));
        SDKManager.Instance.Init();
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void Start()
    {
        SceneManager.LoadScene("main");
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "main")
        {
            var menu = PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>();
            if (menu == null)
            {
                menu = PanelRoot.WinPanel.NewChildPanel<UiMenuPanel>("UI/UiMenu/UiMenuPanel");
            }

            menu.Show();
        }
        else if (scene.name == "empty")
        {
            SceneManager.LoadScene("main");
        }
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
}
