using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One instance per table row; the five Text fields are public so they are assigned in the
/// Inspector, and SetupData needs all five set.
/// </summary>
public class TableRow : MonoBehaviour
{
    public Text nameLabel; // Text component to display name
    public Text scoreLabel; // Text component to display score
    public Text guessesLabel; // Text component to display guesses
    public Text toGuessLabel; // Text component to display what is left to guess
    public Text creationsLabel; // Text component to display creations

    // Method to set up data in the table row
    public void SetupData(string name, string score, string guesses, string toGuess, string creations)
    {
        // Values arrive already formatted as strings, so this row does no number formatting.
        nameLabel.text = name;
        scoreLabel.text = score;
        guessesLabel.text = guesses;
        toGuessLabel.text = toGuess;
        creationsLabel.text = creations;
    }
}
