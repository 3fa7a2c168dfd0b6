/*
 * One slot of the selected-players list. UpdateUI shows the name and second child only while the
 * slot holds a player, and a remove press reports this slot back to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedPlayerInfo : MonoBehaviour {

   /// <summary>
   /// Position in the controller's selectedPlayers array, assigned by the controller's Awake.
   /// </summary>
   public int index;
   public Player player;
   public SelectPlayersController selectPlayersController;

   void Awake() {
      
   }

   public void UpdateUI() {
      Transform t = gameObject.transform;
      GameObject nameGameObject = t.GetChild(0).gameObject;

      if (player == null) {
         // The text is cleared as well as hidden, so an empty slot shows no stale name.
         nameGameObject.GetComponent<Text>().text = string.Empty;
         nameGameObject.SetActive(false);
         t.GetChild(1).gameObject.SetActive(false);
      } else {
         nameGameObject.GetComponent<Text>().text = Player.GetPlayerNameRichText(player);
         nameGameObject.SetActive(true);
         t.GetChild(1).gameObject.SetActive(true);
      }
   }

   public void RemoveButtonPressed() {
      SoundBase.PlaySound(SoundBase.Instance.buttonClick);
      selectPlayersController.SelectedPlayerRemoved(this, false);
   }

}
