/*
 * Pauses and resumes the whole game by setting Unity's global Time.timeScale to 0, or back to 1.
 */
using UnityEngine;

public class GameTimeScaleCtr : MonoBehaviour
{
	public GameTimeScaleCtr Instance;

    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void GamePause()
    {
        Time.timeScale = 0;
    }

    public void GameContinue()
    {
        Time.timeScale = 1;
    }
}
