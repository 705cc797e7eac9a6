/*
 * Stores the best score per scene in PlayerPrefs under the scene name; a missing key reads as 0,
 * and only a strictly higher score replaces the stored one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class HighScoreManager : MonoBehaviour
{
    public static void compareScores(int score)
    {
		String scene = SceneManager.GetActiveScene().name;
        int hiscore = PlayerPrefs.GetInt(scene);

        if (hiscore < score)
        {
            PlayerPrefs.SetInt(scene, score);
        }
    }

    public static int getScore(string sceneName)
    {
        return PlayerPrefs.GetInt(sceneName);
    }
}
