/*
 * Fills one saved-human row from its Player: name, games won over total games, and whether its add
 * button can be pressed. Edit and add presses are passed to the owning SelectPlayersController.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour {

   public Player player;
   public bool isSelected;
   public SelectPlayersController selectPlayersController;

   void Awake() {
      
   }

   public void UpdateUI() {
      // Children are found by position (0 name, 2 stats, 4 add button), so reordering the prefab's
      // children changes what is written where.
      GameObject nameGameObject = gameObject.transform.GetChild(0).gameObject;
      nameGameObject.GetComponent<Text>().text = Player.GetPlayerNameRichText(player);

      GameObject statsGameObject = gameObject.transform.GetChild(2).gameObject;
      statsGameObject.GetComponent<Text>().text = player.GetGamesWon() + "/" + player.GetTotalGames();

      GameObject addButtonGameObject = gameObject.transform.GetChild(4).gameObject;
      // A selected player can't be added a second time.
      addButtonGameObject.GetComponent<Button>().interactable = !isSelected;
   }

   public void EditButtonPressed() {
      SoundBase.PlaySound(SoundBase.Instance.buttonClick);
      selectPlayersController.EditPlayer(player);
   }

   public void AddButtonPressed() {
      SoundBase.PlaySound(SoundBase.Instance.buttonClick);
      selectPlayersController.AddSelectedPlayer(player);
   }

}
