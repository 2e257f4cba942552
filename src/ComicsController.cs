/*
 * Plays the intro comic once. Each child of Parent is one page and is shown alone. OnNext steps
 * forward, and stepping past the last page saves IsComicsShown and loads scene 0. Later starts go
 * straight to scene 0 without showing any page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ComicsController : MonoBehaviour
{
    public Transform Parent;
    private int current;

    private void Start()
    {
        if(PlayerData.PlayerStatisticData.IsComicsShown)
        {
            SceneManager.LoadScene(0);
            return;
        }

        PlayerData.PlayerStatisticData.IsFirstPlay = true;
        
        Show(0);
    }

    private void Show(int id)
    {
        if(id >= Parent.childCount)
        {
            PlayerData.PlayerStatisticData.IsComicsShown = true;
            PlayerData.Save();
            SceneManager.LoadScene(0);
            return;
        }

        current = id;

        for (var i = 0; i < Parent.childCount; i++)
        {
            Parent.GetChild(i).gameObject.SetActive(i == id);
        }   
    }

    public void OnNext()
    {
        Show(current + 1);
    }
}
