using UnityEngine;
using UnityEngine.UI;

/** Controls the Edit Player dialog. This dialog shows current values of an existing player
  * or default values (empty name, first color). The player's name is automatically set with
  * the entered text; the user must enter some value for the name to be valid.
  * Cancelling cancels the operation and closes the dialog (from the function that
  * calls the SetDialogVisible function).
  * 
  * Confirming the dialog preserves the values in the player.
  */
public class EditPlayerDialog : MonoBehaviour {
    public SelectPlayersController selectPlayersController; // Select Player scene's main controller.

    public InputField nameField; // Input text for player name.
    public Dropdown colorSelect; // OptionList for player color. Must contain the available colors for a player.

    public Button deleteButton; // Delete player's registry.
    public Button cancelButton; // Cancel operation.
    public Button okButton; // Confirm ad update player's information (insert or replace in DB).

    public GameObject confirmDialog; // Confirm player deletion dialog.

    private Player player;

    private void Awake() {
    }

    /// <summary>
    /// Null means a new player: the form is reset and OK stays disabled until a non-blank name is
    /// entered.
    /// </summary>
    public void SetDialogValues(Player player) {
        this.player = player;
        if (player == null) {
            nameField.text = string.Empty;
            colorSelect.value = 0;
            deleteButton.gameObject.SetActive(false);
            okButton.interactable = false;
        } else {
            nameField.text = player.GetPlayerName();
            colorSelect.value = player.GetColorIndex();
            deleteButton.gameObject.SetActive(true);
            okButton.interactable = true;
        }
    }

    public void OnNameFieldEndEdit() {
        string s = nameField.text;
        s = s.Trim();
        // The trimmed name is written back so the saved name has no surrounding spaces.
        nameField.text = s;

        okButton.interactable = s != string.Empty;
    }

    public void DeleteButtonPressed() {
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        confirmDialog.SetActive(true);
    }

    public void DeleteCancelled() {
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        confirmDialog.SetActive(false);
    }

    public void DeleteConfirmed() {
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        confirmDialog.SetActive(false);
        gameObject.SetActive(false);
        // The dialog is hidden and the player deleted before the controller is told, and the
        // fields reset last, since SetDialogValues(null) drops the player reference.
        PlayersIO.DeletePlayer(player.GetId());
        selectPlayersController.HumanPlayerDeleted(player);
        SetDialogValues(null);
    }

    public void CancelButtonPressed() {
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        SetDialogValues(null);
        gameObject.SetActive(false);
    }

    public void OkButtonPressed() {
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        if (player == null) { // New player creation. No need to update elements.
            // NULL_ID is passed for a new record; SavePlayer stores it.
            player = new Player(Player.NULL_ID, nameField.text, Player.HUMAN,
                colorSelect.value, 0, 0);

            PlayersIO.SavePlayer(player);
            selectPlayersController.HumanPlayerCreated(player);
        } else { // Old player update.
            player.SetPlayerName(nameField.text);
            player.SetColor(colorSelect.value);

            PlayersIO.SavePlayer(player);
            selectPlayersController.HumanPlayerEdited(player);
        }
        gameObject.SetActive(false);
    }
}
