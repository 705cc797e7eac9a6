using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Text UI element which displays the number of destroyed boats.
/// </summary>
public class DestroyedText : MonoBehaviour
{
    [SerializeField]
    private Text _destroyedText;

    private string _destroyedTextFormat;

    private void Awake()
    {
        // The label's starting text is kept as the format string, so it must contain a {0}
        // placeholder.
        _destroyedTextFormat = _destroyedText.text; // Save initial text to format with
    }

    private void Start()
    {
        var scoreManager = SingletonBehaviour<ScoreManager>.Instance;
        scoreManager.OnDestroyedBoatsChanged.AddListener(SetDestroyedBoats);
        // Shows the current count right away, since the event fires only on later changes.
        SetDestroyedBoats(scoreManager.DestroyedBoats);
    }

    private void SetDestroyedBoats(int destroyedBoats)
    {
        _destroyedText.text = string.Format(_destroyedTextFormat, destroyedBoats);
    }
}
