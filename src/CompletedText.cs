using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Text UI element which displays the number of successfully completed boats.
/// </summary>
public class CompletedText : MonoBehaviour
{
    [SerializeField]
    private Text _completedText;

    private string _completedTextFormat;

    private void Awake()
    {
        // The label's starting text is kept as the format string, so it must contain a {0}
        // placeholder.
        _completedTextFormat = _completedText.text; // Save initial text to format with
    }

    private void Start()
    {
        var scoreManager = SingletonBehaviour<ScoreManager>.Instance;
        scoreManager.OnCompletedBoatsChanged.AddListener(SetCompletedBoats);
        // Shows the current count right away, since the event fires only on later changes.
        SetCompletedBoats(scoreManager.CompletedBoats);
    }

    private void SetCompletedBoats(int completedBoats)
    {
        _completedText.text = string.Format(_completedTextFormat, completedBoats);
    }
}
