/*
 * Shows the saved high score after the label's original text. The shown value steps one unit per
 * incrementDelay toward ScoreHandler's highScore, or jumps straight to it when the delay is zero
 * or less. Update rewrites the label from scoreToShow every frame, and OnEnable snaps the value so
 * a re-enabled label does not start from an old number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HighscoreText : MonoBehaviour
{
    Text text;

    string originalText;

    public float scoreToShow;

    public float incrementDelay;

    void Awake()
    {
        text = GetComponent<Text>();
        // The label text set in the editor is kept as a prefix, and the number is appended to it
        // every frame.
        originalText = text.text;
    }
    // Use this for initialization
    void Start()
    {
        StartCoroutine(UpdateText());
    }

    // Update is called once per frame
    void Update()
    {
        text.text = originalText + scoreToShow;
    }

    IEnumerator UpdateText()
    {
        while (true)
        {
            bool condition = false;

            if (ScoreHandler.instance.highScore > scoreToShow)
            {
                condition = scoreToShow < ScoreHandler.instance.highScore;
            }
            if (ScoreHandler.instance.highScore < scoreToShow)
            {
                condition = scoreToShow > ScoreHandler.instance.highScore;
            }

            if (incrementDelay > 0)
            {
                // Each pass moves scoreToShow by 1 toward highScore and waits incrementDelay. The
                // two assignments leave condition holding the last comparison, so an upward count
                // returns to the outer loop after each step: counting from 3 toward 5 shows 4,
                // then 5.
                while (condition)
                {
                    if (condition = scoreToShow < ScoreHandler.instance.highScore)
                    {
                        scoreToShow++;
                    }
                    if (condition = scoreToShow > ScoreHandler.instance.highScore)
                    {
                        scoreToShow--;
                    }

                    
                    yield return new WaitForSeconds(incrementDelay);
                }
            }
            else
            {
                scoreToShow = ScoreHandler.instance.highScore;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    void OnEnable()
    {
        if (ScoreHandler.instance != null)
        {
            scoreToShow = ScoreHandler.instance.highScore;
        }
    }
}
