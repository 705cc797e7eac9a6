/*
 * Shows the end-of-game statistics. Each setter formats a count into its label and stores the
 * count. It uses the label's original text as the format string. RecalculateTotals then works out
 * a letter rating and a point total from the stored counts and shows both. It also passes the
 * total to HighScoreManager.compareScores and plays the clip that matches the rating. Call all
 * three setters before RecalculateTotals, because it reads only the stored fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverPanel : MonoBehaviour {
	[SerializeField] private Text _shipsDestroyedText;
	[SerializeField] private Text _shipsEscapedText;
	[SerializeField] private Text _splashesMadeText;
	[SerializeField] private Text _totalPointsText;
	[SerializeField] private Text _ratingText;
	
	private string _shipsDestroyedFormat;
	private string _shipsEscapedFormat;
	private string _splashesMadeFormat;
	private string _totalPointsFormat;
	private string _ratingFormat;
	
	private int _shipsDestroyed;
	private int _shipsEscaped;
	private int _splashesMade;
	
	[SerializeField] private AudioClip responseA;
	[SerializeField] private AudioClip responseB;
	[SerializeField] private AudioClip responseC;
	[SerializeField] private AudioClip responseD;
	
	/// <summary>
	/// Saves each label's design-time text as its format string. This must run before any setter,
	/// because each setter overwrites the label text the format came from.
	/// </summary>
	private void Awake() {
    
		_shipsDestroyedFormat = _shipsDestroyedText.text;
		_shipsEscapedFormat = _shipsEscapedText.text;
		_splashesMadeFormat = _splashesMadeText.text;
		_totalPointsFormat = _totalPointsText.text;
		_ratingFormat = _ratingText.text;
	}
    
	public void SetShipsDestroyed(int destroyed) {
		_shipsDestroyedText.text = string.Format(_shipsDestroyedFormat, destroyed);
		_shipsDestroyed = destroyed;
	}

	public void SetShipsEscaped(int escaped) {
		_shipsEscapedText.text = string.Format(_shipsEscapedFormat, escaped);
		_shipsEscaped = escaped;
	}

	public void SetSplashesMade(int splashes) {
		_splashesMadeText.text = string.Format(_splashesMadeFormat, splashes);
		_splashesMade = splashes;
	}
	
	public void RecalculateTotals() {
		string rating;
		// The rating is A when nothing escaped, even if nothing was destroyed. It is D when ships
		// escaped but none were destroyed. Otherwise it is B when destroyed outnumber escaped, and
		// C on a tie or fewer.
		if (_shipsEscaped == 0) {
			rating = "A";
		} else if (_shipsDestroyed == 0) {
			rating = "D";
		} else {
			rating = _shipsDestroyed > _shipsEscaped ? "B" : "C";
		}
		
		_ratingText.text = string.Format(_ratingFormat, rating);
		
		// The base is 100 per destroyed ship. It is multiplied by 10 when splashes are fewer than
		// all ships, or by 2 when they are fewer than twice that. Example: 3 destroyed, 1 escaped
		// and 5 splashes give 300, and 5 is under 8, so the total is 600.
		int totalPoints = _shipsDestroyed * 100;
		if (_splashesMade < _shipsDestroyed + _shipsEscaped) {
			totalPoints *= 10;
		} else if (_splashesMade < (_shipsDestroyed + _shipsEscaped) * 2) {
			totalPoints *= 2;
		}
		
		_totalPointsText.text = string.Format(_totalPointsFormat, totalPoints);

		HighScoreManager.compareScores(totalPoints);

		AudioClip response = null;

		switch (rating) {
			case "A":
			       response = responseA;
			       break;
			case "B":
			       response = responseB;
			       break;
			case "C":
			       response = responseC;
			       break;
			case "D":
			       response = responseD;
			       break;
		}

		AudioSource.PlayClipAtPoint(response, Camera.main.transform.position);
	}

}
