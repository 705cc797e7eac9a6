/*
 * At game end, creates a GameOverPanel under this object's transform and gives it the final
 * counts.
 */
using UnityEngine;

public class SpawnGameOverPanelWhenGameEnds : MonoBehaviour {

	[SerializeField] private GameOverPanel _gameOverPanelPrefab;
	
	public void GameOverHandler(int destroyed, int escaped, int splashes) {
		GameOverPanel gameOverPanel = Instantiate(_gameOverPanelPrefab,
		                                                   transform, false);
		// For an active prefab, Awake runs during Instantiate, so the formats are saved before
		// these setters. RecalculateTotals goes last because it reads what they store.
		gameOverPanel.SetShipsDestroyed(destroyed);
	       	gameOverPanel.SetShipsEscaped(escaped);
		gameOverPanel.SetSplashesMade(splashes);
		gameOverPanel.RecalculateTotals();
	}
}
