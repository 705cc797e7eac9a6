/*
 * Keeps a label showing ScoreManager's wave count, using the label's original text as the format
 * string.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumWavesText : MonoBehaviour {
	[SerializeField] private Text _numWavesText;

	private string _numWavesFormat;
	
	private void Awake() {
		_numWavesFormat = _numWavesText.text;
	}
	
	private void Start() {
		ScoreManager scoreManager = SingletonBehaviour<ScoreManager>.Instance;
		// Awake has already saved the format by now. The direct call shows the current count
		// before any change event fires.
		scoreManager.OnNumWavesChanged.AddListener(SetNumWaves);
		SetNumWaves(scoreManager.NumWaves);
	}

	private void SetNumWaves(int numWaves) {
		_numWavesText.text = string.Format(_numWavesFormat, numWaves);
	}
}
