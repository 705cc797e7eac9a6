/*
 * Shows a serialized list of text pages one at a time on a label. Raises OnTutorialComplete when
 * the reader moves past the last page or skips.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {
	[System.Serializable]
	public class TutorialPage {
		[TextArea]
		public string TutorialText;
	}
	
	[SerializeField] private TutorialPage[] _tutorialPages;
	[SerializeField] private Text _tutorialLabel;

	private int _currentPage;

	public UnityEvent OnTutorialComplete = new UnityEvent();
	
	private void Start() {
		ShowCurrentPage();
	}
	
	private void ShowCurrentPage() {
		_tutorialLabel.text = _tutorialPages[_currentPage].TutorialText;
	}

	public void ContinueTutorial() {
		// Moving past the last page raises completion instead of showing a page. Later calls keep
		// raising it, because the index keeps growing.
		++_currentPage;
		if (_currentPage >= _tutorialPages.Length) {
			TutorialComplete();
		} else {
			ShowCurrentPage();
		}
	}

	public void SkipTutorial() {
		TutorialComplete();
	}

	private void TutorialComplete() {
		OnTutorialComplete.Invoke();
	}
}
