/*
 * Drives the player-selection screen and keeps two lists in step. The first is a fixed set of
 * selected slots mirrored by selectedPlayers and saved through PlayersIO whenever a slot is filled
 * or emptied. The second is a column of saved human rows, one PlayerInfo each. Awake builds the AI
 * players, seeds defaults on first run, then loads both lists and marks the human rows that are
 * already selected. After that, rows, slots and the edit dialog call back into the public methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectPlayersController : MonoBehaviour {

   public GameObject humanPlayerPrefab;
   public GameObject humanPlayersParent, selectedPlayersParent, aiPlayersParent;
   public Button newPlayerButton;
   public GameObject editPlayerDialog, helpDialog, helpDialog2, helpDialog3;
   public GameObject startGameButton;

   /// <summary>
   /// Only the key's presence is checked; it marks that the first-run defaults have been created.
   /// </summary>
   public static readonly string KEY_FIRST_RUN = "KEY_FIRST_RUN";

   /// <summary>
   /// Reaching this row count disables the new-player button.
   /// </summary>
   private static readonly int MAX_HUMAN_PLAYERS = 8;
   
   /// <summary>
   /// Count of non-null selectedPlayers entries; when it equals GameController.PLAYERS, every slot
   /// is full.
   /// </summary>
   private int selectedPlayersCount;
   private Player[] selectedPlayers, aiPlayers;
   /// <summary>
   /// Also the index at which the next new row is positioned.
   /// </summary>
   private int humanPlayersCount;

   void Awake() {
      // AI names come from the labels of aiPlayersParent children 1 to 3. The third constructor
      // argument is a strength for AI and Player.HUMAN for humans. Only indexes 0 to 2 are filled.
      aiPlayers = new Player[GameController.PLAYERS];
      aiPlayers[0] = new Player(
         Player.NULL_ID,
         aiPlayersParent.transform.GetChild(1).GetChild(0).GetComponent<Text>().text,
         25f, 2, 0, 0
      );
      aiPlayers[1] = new Player(
         Player.NULL_ID,
         aiPlayersParent.transform.GetChild(2).GetChild(0).GetComponent<Text>().text,
         50f, 4, 0, 0
      );
      aiPlayers[2] = new Player(
         Player.NULL_ID,
         aiPlayersParent.transform.GetChild(3).GetChild(0).GetComponent<Text>().text,
         PlayerAI.MAX_STRENGTH, 0, 0, 0
      );
      
      // If first run, create new player objects and save them
      if (!PlayerPrefs.HasKey(KEY_FIRST_RUN)) {
         Debug.Log("New players created...");

         // The default selection is one new human in slot 0 and the two weaker AI players in slots
         // 1 and 2, with any further slots left null. The other two humans are only saved, so they
         // appear as unselected rows.
         Player[] newPlayers = new Player[GameController.PLAYERS];

         newPlayers[0] = new Player(
            Player.NULL_ID,
            selectedPlayersParent.transform.GetChild(0).GetChild(0).GetComponent<Text>().text,
            Player.HUMAN, 1, 0, 0
         );


         PlayersIO.SavePlayer(newPlayers[0]);
         PlayersIO.SavePlayer(new Player(
            Player.NULL_ID,
            selectedPlayersParent.transform.GetChild(1).GetChild(0).GetComponent<Text>().text,
            Player.HUMAN, 3, 0, 0
         ));
         PlayersIO.SavePlayer(new Player(
            Player.NULL_ID,
            selectedPlayersParent.transform.GetChild(2).GetChild(0).GetComponent<Text>().text,
            Player.HUMAN, 5, 0, 0
         ));

         newPlayers[1] = aiPlayers[1];
         newPlayers[2] = aiPlayers[0];

         PlayersIO.SaveCurrentPlayers(newPlayers);
         // The key is set before the help dialog opens, so this block doesn't run on later loads.
         PlayerPrefs.SetInt(KEY_FIRST_RUN, 0);
         PlayerPrefs.Save();

         helpDialog.GetComponent<HelpDialog>().Show();
      }

      selectedPlayersCount = 0;
      int selectedHumanPlayersCount = 0;
      
      selectedPlayers = PlayersIO.LoadCurrentPlayers();
      // Every slot child i is bound to selectedPlayers[i], empty ones included, so each slot shows
      // a name or nothing. Non-null entries are counted, and humans are counted separately.
      for (int i = selectedPlayers.Length - 1; i >= 0; i--) {
         Player player = selectedPlayers[i];
         
         SelectedPlayerInfo selectedPlayerInfo = selectedPlayersParent.transform.GetChild(i).GetComponent<SelectedPlayerInfo>();
         selectedPlayerInfo.index = i;
         selectedPlayerInfo.player = player;
         selectedPlayerInfo.selectPlayersController = this;
         selectedPlayerInfo.UpdateUI();

         if (player != null) {
            selectedPlayersCount++;
            if (player.IsHuman()) {
               selectedHumanPlayersCount++;
            }
         }
      }

      // This only disables the button; when every slot is full, it keeps the state it has in the
      // scene.
      if (selectedPlayersCount != GameController.PLAYERS) {
         startGameButton.GetComponent<Button>().interactable = false;
      }

      // Load human players and set them up
      int[] playerIds = PlayersIO.LoadPlayerIds();
      
      Player[] humanPlayers = new Player[playerIds.Length];
      int selectedEditableHumanPlayersCount = 0;

      for (int i = 0; i < playerIds.Length; i++) {
         humanPlayers[i] = PlayersIO.LoadPlayer(playerIds[i]);

         GameObject humanPlayerGameObject = InstantiateAndPositionHumanPlayerObject(i);
         
         PlayerInfo playerInfo = humanPlayerGameObject.GetComponent<PlayerInfo>();
         playerInfo.player = humanPlayers[i];
         // Once every selected human has been matched to a row, the remaining rows skip the slot
         // scan. For example, with one selected human matched at row 0, rows 1 onward never
         // search.
         if (selectedEditableHumanPlayersCount != selectedHumanPlayersCount) {
            for (int j = selectedPlayers.Length - 1; j >= 0; j--) {
               Player player = selectedPlayers[j];
               if (player != null && player.IsHuman() && player.GetId() == humanPlayers[i].GetId()) {
                  playerInfo.isSelected = true;
                  selectedEditableHumanPlayersCount++;
                  break;
               }
            }
         }
         playerInfo.selectPlayersController = this;
         playerInfo.UpdateUI();
      }

      SetHumanPlayersCount(playerIds.Length);
   }

   /// <summary>
   /// Puts player in the first empty slot and returns true. Returns false when all slots are full
   /// (helpDialog2 is shown) or when no empty slot is found.
   /// </summary>
   public bool AddSelectedPlayer(Player player) {
      if (selectedPlayersCount == GameController.PLAYERS) {
         SoundBase.PlaySound(SoundBase.Instance.buttonClick);
         helpDialog2.SetActive(true);
         return false;
      }

      for (int i = 0; i < selectedPlayers.Length; i++) {
         if (selectedPlayers[i] == null) {
            selectedPlayers[i] = player;
            SelectedPlayerInfo selectedPlayerInfo = selectedPlayersParent.transform.GetChild(i).GetComponent<SelectedPlayerInfo>();
            selectedPlayerInfo.player = player;
            selectedPlayerInfo.UpdateUI();

            selectedPlayersCount++;
            if (selectedPlayersCount == GameController.PLAYERS) {
               startGameButton.GetComponent<Button>().interactable = true;
            }

            // For a human, marks the row as selected so that its add button is disabled; AI
            // players have no row.
            EnableHumanPlayerAddButton(player, true);

            PlayersIO.SaveCurrentPlayers(selectedPlayers);
            return true;
         }
      }

      return false;
   }

   /// <summary>
   /// The slot comes from its index, and the start button is disabled because a slot is now empty.
   /// playerDeleted is true when the row itself is about to be removed, so its add button is not
   /// re-enabled.
   /// </summary>
   public void SelectedPlayerRemoved(SelectedPlayerInfo selectedPlayerInfo, bool playerDeleted) {
      Player player = selectedPlayerInfo.player;

      selectedPlayers[selectedPlayerInfo.index] = null;
      selectedPlayerInfo.player = null;
      selectedPlayerInfo.UpdateUI();

      selectedPlayersCount--;
      startGameButton.GetComponent<Button>().interactable = false;

      if (!playerDeleted) {
         EnableHumanPlayerAddButton(player, false);
      }

      PlayersIO.SaveCurrentPlayers(selectedPlayers);
   }

   public void AIPlayerAdded(int index) {
      SoundBase.PlaySound(SoundBase.Instance.buttonClick);
      AddSelectedPlayer(aiPlayers[index]);
   }

   public void ShowHelpDialog3() {
      SoundBase.PlaySound(SoundBase.Instance.buttonClick);
      helpDialog3.SetActive(true);
   }

   public void NewPlayerButtonPressed() {
      SoundBase.PlaySound(SoundBase.Instance.buttonClick);
      // null asks the dialog for a new player, while EditPlayer passes an existing one.
      editPlayerDialog.GetComponent<EditPlayerDialog>().SetDialogValues(null);
      editPlayerDialog.SetActive(true);
   }

   public void EditPlayer(Player player) {
      editPlayerDialog.GetComponent<EditPlayerDialog>().SetDialogValues(player);
      editPlayerDialog.SetActive(true);
   }

   public void HumanPlayerCreated(Player player) {
      // The row goes below the last existing one and starts unselected.
      GameObject humanPlayerGameObject = InstantiateAndPositionHumanPlayerObject(humanPlayersCount);

      PlayerInfo playerInfo = humanPlayerGameObject.GetComponent<PlayerInfo>();
      playerInfo.player = player;
      playerInfo.isSelected = false;
      playerInfo.selectPlayersController = this;
      playerInfo.UpdateUI();

      SetHumanPlayersCount(humanPlayersCount + 1);
   }

   /// <summary>
   /// Copies the name and color into the matching row's Player and, if selected, into the slot's
   /// Player. Both are updated because rows and slots are loaded through different PlayersIO calls
   /// and may hold separate objects.
   /// </summary>
   public void HumanPlayerEdited(Player player) {
      Transform humanPlayersParentTransform = humanPlayersParent.transform;
      for (int i = humanPlayersParentTransform.childCount - 1; i >= 0; i--) {
         PlayerInfo playerInfo = humanPlayersParentTransform.GetChild(i).GetComponent<PlayerInfo>();
         Player p = playerInfo.player;

         if (p.GetId() == player.GetId()) {
            p.SetPlayerName(player.GetPlayerName());
            p.SetColor(player.GetColorIndex());
            playerInfo.UpdateUI();
            break;
         }
      }

      for (int i = selectedPlayers.Length - 1; i >= 0; i--) {
         Player p = selectedPlayers[i];

         if (p != null && p.IsHuman() && p.GetId() == player.GetId()) {
            p.SetPlayerName(player.GetPlayerName());
            p.SetColor(player.GetColorIndex());
            selectedPlayersParent.transform.GetChild(i).GetComponent<SelectedPlayerInfo>().UpdateUI();
            break;
         }
      }
   }

   public void HumanPlayerDeleted(Player player) {
      // The player is taken out of its slot first, so the selection is saved without it.
      for (int i = selectedPlayers.Length - 1; i >= 0; i--) {
         Player p = selectedPlayers[i];
         if (p != null && p.IsHuman() && p.GetId() == player.GetId()) {
            SelectedPlayerInfo selectedPlayerInfo = selectedPlayersParent.transform.GetChild(i).GetComponent<SelectedPlayerInfo>();
            SelectedPlayerRemoved(selectedPlayerInfo, true);
            break;
         }
      }

      Transform humanPlayersParentTransform = humanPlayersParent.transform;
      for (int i = humanPlayersParentTransform.childCount - 1; i >= 0; i--) {
         PlayerInfo playerInfo = humanPlayersParentTransform.GetChild(i).GetComponent<PlayerInfo>();
         Player p = playerInfo.player;

         if (p.GetId() == player.GetId()) {
            // Each later row moves up by its own height. For example, rows of height 100 at y 0,
            // -100 and -200: deleting the first moves the others to 0 and -100.
            i++;
            while (i < humanPlayersParentTransform.childCount) {
               Transform child = humanPlayersParentTransform.GetChild(i);
               Vector3 localPosition = child.localPosition;
               child.localPosition = new Vector3(
                  localPosition.x,
                  localPosition.y + child.GetComponent<RectTransform>().sizeDelta.y,
                  localPosition.z
               );

               i++;
            }
            
            // Destroy takes effect at the end of the frame, after the later rows have already been
            // shifted.
            Destroy(playerInfo.gameObject);
            break;
         }
      }

      SetHumanPlayersCount(humanPlayersCount - 1);
   }

   public void BackButtonPressed() {
      SoundBase.PlaySound(SoundBase.Instance.buttonClick);
      SceneManager.LoadScene("HomeScreen");
   }

   public void StartGame() {
      SoundBase.PlaySound(SoundBase.Instance.buttonClick);
      SceneManager.LoadScene("MainGame");
   }


   /// <summary>
   /// Parents a new row, zeroes its horizontal offsets so its edges sit on its anchors, and sets y
   /// to -offsetMax.y - index * height. With offsetMax.y 0 and height 80, indexes 0 to 2 give y 0,
   /// -80 and -160.
   /// </summary>
   private GameObject InstantiateAndPositionHumanPlayerObject(int index) {
      GameObject humanPlayerGameObject = Instantiate(humanPlayerPrefab);
      UtilsUnity.SetParent(humanPlayerGameObject, humanPlayersParent);
      RectTransform rectTransform = humanPlayerGameObject.GetComponent<RectTransform>();
      rectTransform.offsetMin = new Vector2(0, rectTransform.offsetMin.y);
      rectTransform.offsetMax = new Vector2(0, rectTransform.offsetMax.y);
      Vector3 localPosition = humanPlayerGameObject.transform.localPosition;
      humanPlayerGameObject.transform.localPosition = new Vector3(
         localPosition.x,
         -rectTransform.offsetMax.y - index * rectTransform.sizeDelta.y,
         localPosition.z
      );
      return humanPlayerGameObject;
   }

   private void SetHumanPlayersCount(int count) {
      humanPlayersCount = count;
      if (humanPlayersCount == MAX_HUMAN_PLAYERS) {
         newPlayerButton.interactable = false;
      } else {
         newPlayerButton.interactable = true;
      }
   }

   /// <summary>
   /// The row whose player id matches gets isSelected, which UpdateUI turns into its add button's
   /// interactable state.
   /// </summary>
   private void EnableHumanPlayerAddButton(Player player, bool isSelected) {
      if (player.IsHuman()) {
         for (int i = humanPlayersParent.transform.childCount - 1; i >= 0; i--) {
            GameObject playerGameObject = humanPlayersParent.transform.GetChild(i).gameObject;
            PlayerInfo playerInfo = playerGameObject.GetComponent<PlayerInfo>();
            if (player.GetId() == playerInfo.player.GetId()) {
               playerInfo.isSelected = isSelected;
               playerInfo.UpdateUI();
               break;
            }
         }
      }
   }

}
