/*
 * Builds each of the three scenes entirely in code by creating GameObjects, adding components,
 * setting their fields and wiring button listeners to controller methods. Each scene builder first
 * calls AddSoundMusicAndCamera, then builds its controllers, so their methods can be bound as
 * button listeners, and then the UI that calls them. Dialogs are built while active so their
 * children can be added, and are hidden only at the end of each builder. The small helpers at the
 * bottom fix the child order that other code reads by index, so the order of calls inside each
 * builder matters. The class keeps no state between calls; every object it makes is returned or
 * reachable through the fields it sets.
 */
using System.Collections.Generic;
using SimpleSQL;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's three scenes, composed in code: each method creates what the scene file of the same
/// name holds, sets the inspector values and wires every button. SceneManager.LoadScene calls the
/// method of the scene's name. Sprites and clips are blank placeholders.
/// </summary>
public static class Scenes {

    /// <summary>
    /// Builds the home screen: the shared audio and camera objects, a persistent trigger counter,
    /// the home controller and its buttons, three dialogs and the settings dialog.
    /// </summary>
    public static void HomeScreen() {
        AddSoundMusicAndCamera();

        // With period 5, PeriodicActionTriggerCounter stores counts 1 to 4 under its key and, on
        // the fifth trigger, stores 0 and invokes its action. The count lives in PlayerPrefs, so
        // it carries across app runs.
        PeriodicActionTriggerCounter percentAdCounter = Child("PercentAdCounter", null).AddComponent<PeriodicActionTriggerCounter>();
        percentAdCounter.key = "KEY_PERCENT_AD_COUNTER";
        percentAdCounter.period = 5;

        GameObject homeScreen = Child("HomeScreen", null);
        // Sits on the same GameObject as HomeScreenController; CheckIfAppUpdated raises
        // OnAppUpdated with the previously saved version as sender, or null when none was saved.
        homeScreen.AddComponent<AppUpdateListener>();
        HomeScreenController home = homeScreen.AddComponent<HomeScreenController>();
        // The texts are set before PlayButton is built, because its label is read from
        // home.playText when the button is created.
        home.playText = "ΠΑΙΞΕ";
        home.continueText = "ΣΥΝΕΧΕΙΑ";
        home.onAppStartTriggerCounters = new PeriodicActionTriggerCounter[] { percentAdCounter };
        // The method group binds to this controller instance, so every fifth trigger opens this
        // scene's percent-ad dialog.
        percentAdCounter.action.AddListener(home.ShowPercentAdDialog);
        home.rateUsUrlAndroid = "https://example.com/rate/android";
        home.rateUsUrlIOS = "https://example.com/rate/ios";
        home.facebookPageUrl = "https://example.com/page";
        home.kidBeowulfUrlAndroid = "https://example.com/app1/android";
        home.kidBeowulfUrlIOS = "https://example.com/app1/ios";
        home.greekCrosswordsUrl = "https://example.com/app2";
        home.lexosynthesiUrlAndroid = "https://example.com/app3/android";
        home.lexosynthesiUrlIOS = "https://example.com/app3/ios";

        NewText("TitleText", null, "Παιχνίδι λέξεων");
        // Only PlayButton is kept on the controller as a GameObject; the other buttons are
        // reachable only through the listeners they call.
        home.playButton = NewButton("PlayButton", null, home.playText, home.PlayButtonPressed).gameObject;
        NewButton("InfoButton", null, "Πληροφορίες", home.InfoButtonPressed);
        NewButton("PageButton", null, "Η σελίδα μας", home.FacebookPageButtonPressed);
        NewButton("OtherApp1Button", null, "Παιχνίδι 1", home.KidBeowulfButtonPressed);
        NewButton("OtherApp2Button", null, "Παιχνίδι 2", home.GreekCrosswordsButtonPressed);
        NewButton("OtherApp3Button", null, "Παιχνίδι 3", home.LexosynthesiButtonPressed);

        // Each dialog is a root panel whose message text is child 0; its buttons follow in the
        // order they are added here.
        home.infoDialog = NewDialog("InfoDialog", "Τροχός, γράμματα και φράσεις για τρεις παίκτες.");
        // The close button's lambda captures the dialog, so closing only deactivates the panel and
        // involves no controller method.
        NewCloseButton("InfoCloseButton", home.infoDialog);
        home.rateUsDialog = NewDialog("RateUsDialog", "Σου αρέσει το παιχνίδι; Βαθμολόγησέ το!");
        NewButton("RateButton", home.rateUsDialog, "Βαθμολόγηση", home.RateUsButtonPressed);
        NewCloseButton("RateLaterButton", home.rateUsDialog);
        home.percentAdDialog = NewDialog("PercentAdDialog", "Δες και τα άλλα παιχνίδια μας!");
        NewCloseButton("PercentAdCloseButton", home.percentAdDialog);

        // NewSettingsDialog returns the dialog already hidden; here it opens through
        // OpenDialogWithoutPause, while the game scene opens its own copy with OpenDialog.
        SettingsDialogController settings = NewSettingsDialog();
        NewButton("SettingsButton", null, "Ρυθμίσεις", settings.OpenDialogWithoutPause);

        // Hidden last, after every child button has been created and wired under them.
        home.infoDialog.SetActive(false);
        home.rateUsDialog.SetActive(false);
        home.percentAdDialog.SetActive(false);
    }

    /// <summary>
    /// Builds player selection: seats, computer-player buttons, the hidden profile-row template,
    /// the edit dialog with its delete confirmation, help pages and two notice dialogs.
    /// </summary>
    public static void SelectPlayers() {
        AddSoundMusicAndCamera();

        SelectPlayersController controller = Child("SelectPlayers", null).AddComponent<SelectPlayersController>();
        NewText("SelectPlayersTitleText", null, "Επιλογή παικτών");

        // Seats: child 0 holds the default profile names read on the first run.
        controller.selectedPlayersParent = Child("SelectedPlayers", null);
        // Seats run from 1 to GameController.PLAYERS; each remove button is a method group on that
        // seat's own SelectedPlayerInfo, so it removes only its own seat.
        for (int i = 1; i <= GameController.PLAYERS; i++) {
            SelectedPlayerInfo seat = Child("Seat" + i, controller.selectedPlayersParent).AddComponent<SelectedPlayerInfo>();
            NewText("Seat" + i + "NameText", seat.gameObject, "Παίκτης " + i);
            NewButton("Seat" + i + "RemoveButton", seat.gameObject, "Αφαίρεση", seat.RemoveButtonPressed);
        }

        // Computer players: weak, medium and strong, named by their button labels.
        controller.aiPlayersParent = Child("AIPlayers", null);
        NewText("AIPlayersTitleText", controller.aiPlayersParent, "Υπολογιστής");
        // Each lambda captures the controller and a constant index, so the three buttons pass 0, 1
        // and 2 in the order they are listed.
        NewButton("AIPlayer1Button", controller.aiPlayersParent, "Αρχάριος", () => controller.AIPlayerAdded(0));
        NewButton("AIPlayer2Button", controller.aiPlayersParent, "Μέτριος", () => controller.AIPlayerAdded(1));
        NewButton("AIPlayer3Button", controller.aiPlayersParent, "Δυνατός", () => controller.AIPlayerAdded(2));

        // Built with a plain new GameObject rather than Child, and left without a parent; adding a
        // RectTransform replaces its ordinary Transform.
        controller.humanPlayersParent = new GameObject("HumanPlayers");
        controller.humanPlayersParent.AddComponent<RectTransform>();

        // The profile row; its buttons are method groups of its own PlayerInfo, so each copy calls
        // its own row.
        GameObject prefabs = Child("Prefabs", null);
        // A sizeDelta of (0, 80) gives the row a height of 80 and no width of its own; SetParent
        // with false keeps its local values under Prefabs.
        GameObject row = new GameObject("PlayerRow");
        row.AddComponent<RectTransform>().sizeDelta = new Vector2(0, 80);
        row.transform.SetParent(prefabs.transform, false);
        // PlayerInfo is added before the buttons so that their method groups have an instance to
        // bind to.
        PlayerInfo playerInfo = row.AddComponent<PlayerInfo>();
        NewText("PlayerRowNameText", row, string.Empty);
        Child("PlayerRowColor", row).AddComponent<Image>();
        NewText("PlayerRowStatsText", row, "0/0");
        NewButton("PlayerRowEditButton", row, "Επεξεργασία", playerInfo.EditButtonPressed);
        NewButton("PlayerRowAddButton", row, "Προσθήκη", playerInfo.AddButtonPressed);
        controller.humanPlayerPrefab = row;
        // Deactivating only the root hides the template while the row keeps its own active flag
        // set.
        prefabs.SetActive(false);

        controller.newPlayerButton = NewButton("NewPlayerButton", null, "Νέος παίκτης", controller.NewPlayerButtonPressed);
        controller.startGameButton = NewButton("StartButton", null, "Έναρξη", controller.StartGame).gameObject;
        NewButton("BackButton", null, "Πίσω", controller.BackButtonPressed);
        NewButton("HelpButton", null, "Βοήθεια", controller.ShowHelpDialog3);

        // Edit player dialog with its delete confirmation.
        GameObject editDialog = NewDialog("EditPlayerDialog", "Στοιχεία παίκτη");
        // The dialog component gets a back reference to the selection controller, which is set
        // right away.
        EditPlayerDialog edit = editDialog.AddComponent<EditPlayerDialog>();
        edit.selectPlayersController = controller;
        edit.nameField = Child("PlayerNameField", editDialog).AddComponent<InputField>();
        // The lambda drops the text that onEndEdit passes and calls OnNameFieldEndEdit with no
        // arguments; Program's type command sets the field text and invokes onEndEdit the same
        // way.
        edit.nameField.onEndEdit.AddListener(text => edit.OnNameFieldEndEdit());
        edit.colorSelect = Child("PlayerColorDropdown", editDialog).AddComponent<Dropdown>();
        // A fresh list replaces the Dropdown's default options, so option 0 is the first of the
        // seven colour names and the dropdown value equals the index into that list.
        edit.colorSelect.options = new List<Dropdown.OptionData>();
        // One option a colour of Player.AVAILABLE_COLORS, in its order.
        foreach (string colorName in new string[] { "Κόκκινο", "Γαλάζιο", "Πράσινο", "Ματζέντα", "Κίτρινο", "Μπλε", "Λευκό" }) {
            edit.colorSelect.options.Add(new Dropdown.OptionData(colorName));
        }
        edit.deleteButton = NewButton("DeletePlayerButton", editDialog, "Διαγραφή", edit.DeleteButtonPressed);
        edit.cancelButton = NewButton("EditPlayerCancelButton", editDialog, "Άκυρο", edit.CancelButtonPressed);
        edit.okButton = NewButton("EditPlayerOkButton", editDialog, "ΟΚ", edit.OkButtonPressed);
        // NewDialog makes a root object; moving it under the edit dialog with local values kept
        // means hiding the edit dialog also hides the confirmation.
        edit.confirmDialog = NewDialog("DeletePlayerConfirmDialog", "Να διαγραφεί ο παίκτης;");
        edit.confirmDialog.transform.SetParent(editDialog.transform, false);
        NewButton("DeleteYesButton", edit.confirmDialog, "Ναι", edit.DeleteConfirmed);
        NewButton("DeleteNoButton", edit.confirmDialog, "Όχι", edit.DeleteCancelled);
        // The confirmation is hidden first so it stays hidden inside the edit dialog whenever that
        // dialog is later shown.
        edit.confirmDialog.SetActive(false);
        editDialog.SetActive(false);
        controller.editPlayerDialog = editDialog;

        // Help pages, one help clip a page.
        controller.helpDialog = NewDialog("HelpDialog", "Οδηγίες");
        // HelpDialog receives the page parent, the page count and the page-number text; help.pages
        // comes from the array length, so adding a string also adds a page.
        HelpDialog help = controller.helpDialog.AddComponent<HelpDialog>();
        help.pagesParent = Child("HelpPages", controller.helpDialog);
        string[] pages = {
            "Διάλεξε τρεις παίκτες: προφίλ ή υπολογιστή.",
            "Γύρισε τον τροχό και μάντεψε τα σύμφωνα.",
            "Αγόρασε φωνήεντα ή μάντεψε όλη τη φράση."
        };
        for (int i = 0; i < pages.Length; i++) {
            // Pages are named HelpPage1 to HelpPage3 and each starts inactive on its own, beneath
            // the HelpPages parent.
            NewText("HelpPage" + (i + 1), help.pagesParent, pages[i]).gameObject.SetActive(false);
        }
        help.pages = pages.Length;
        help.currentPageText = NewText("HelpPageNumberText", controller.helpDialog, string.Empty);
        NewButton("HelpNextButton", controller.helpDialog, "Επόμενη", help.NextPage);
        NewButton("HelpPreviousButton", controller.helpDialog, "Προηγούμενη", help.PreviousPage);
        NewButton("HelpCloseButton", controller.helpDialog, "Κλείσιμο", help.Close);
        controller.helpDialog.SetActive(false);
        // The opening button is a root object, so it stays visible and clickable while the help
        // dialog is hidden.
        NewButton("HelpPagesButton", null, "Οδηγίες", help.Show);

        // The two notice dialogs are fields helpDialog2 and helpDialog3 on the controller; each
        // has only a close button and is hidden once built.
        controller.helpDialog2 = NewDialog("SeatsFullDialog", "Όλες οι θέσεις είναι πιασμένες. Αφαίρεσε πρώτα έναν παίκτη.");
        NewCloseButton("SeatsFullCloseButton", controller.helpDialog2);
        controller.helpDialog2.SetActive(false);
        controller.helpDialog3 = NewDialog("PlayersHelpDialog", "Πάτα έναν παίκτη για να τον βάλεις σε θέση και ξεκίνα με τρεις.");
        NewCloseButton("PlayersHelpCloseButton", controller.helpDialog3);
        controller.helpDialog3.SetActive(false);
    }

    /// <summary>
    /// Builds the game scene: databases, the controller object with its components, prefabs,
    /// scores, board, wheel, keyboard, dialogs, buttons and the final-round objects, then hides the
    /// dialogs.
    /// </summary>
    public static void MainGame() {
        AddSoundMusicAndCamera();

        // Two separate managers, each with its own database file; the wheel database handler
        // receives the first as dbManager and the second as userDbManager.
        SimpleSQLManager phrasesDatabase = Child("PhrasesDatabase", null).AddComponent<SimpleSQLManager>();
        phrasesDatabase.databaseFile = "phrases.db";
        SimpleSQLManager usageDatabase = Child("UsageDatabase", null).AddComponent<SimpleSQLManager>();
        usageDatabase.databaseFile = "usage.db";

        // PlayerAI's Awake reads the key listener that GameController's Awake sets, so the order
        // of these components matters.
        GameObject controllerObject = Child("GameController", null);
        // On an active object, AddComponent runs each component's Awake before it returns, so
        // every field assigned after these lines, such as playerAI.gameController, is still unset
        // while those Awake methods run.
        GameController game = controllerObject.AddComponent<GameController>();
        SecondaryGameController secondary = controllerObject.AddComponent<SecondaryGameController>();
        GameStateIO gameStateIO = controllerObject.AddComponent<GameStateIO>();
        WheelDatabaseHandler database = controllerObject.AddComponent<WheelDatabaseHandler>();
        PlayerAI playerAI = controllerObject.AddComponent<PlayerAI>();
        FinalRoundGameController finalRound = controllerObject.AddComponent<FinalRoundGameController>();
        database.dbManager = phrasesDatabase;
        database.userDbManager = usageDatabase;
        database.dbErrorPhrase = "ΣΦΑΛΜΑ ΒΑΣΗΣ ΔΕΔΟΜΕΝΩΝ";
        database.dbErrorCategory = "Σφάλμα";

        // The game texts are assigned as soon as the controller exists, before any UI that shows
        // them is built.
        SetGameTexts(game);
        finalRound.finalRoundText = "ΤΕΛΙΚΟΣ ΓΥΡΟΣ";
        finalRound.lettersGivenText = "Σου δίνονται\\nτα γράμματα:";
        finalRound.lettersNotFoundText = "Κανένα γράμμα δεν βρέθηκε";
        finalRound.selectLettersText = "Διάλεξε 3 σύμφωνα\\nκαι 1 φωνήεν";
        finalRound.carWonText = "Συγχαρητήρια!\\nΚέρδισες το αυτοκίνητο!";
        finalRound.carLostText = "Κρίμα!\\nΈχασες το αυτοκίνητο";
        finalRound.hasWonTheCarText = "κέρδισε το αυτοκίνητο!";

        // Prefabs stay under an inactive root, so only their copies awake and show.
        GameObject prefabs = Child("Prefabs", null);
        // NewSprite returns the SpriteRenderer; the letter square gets a LetterSquare component
        // and a TextMesh child that starts inactive.
        GameObject letterSquare = NewSprite("LetterSquare", prefabs, "letterSquare").gameObject;
        letterSquare.AddComponent<LetterSquare>();
        Child("LetterSquareText", letterSquare).AddComponent<TextMesh>().gameObject.SetActive(false);
        GameObject noLetterSquare = NewSprite("NoLetterSquare", prefabs, "noLetterSquare").gameObject;
        GameObject column = Child("WheelColumn", prefabs);
        // Columns and the spike use the same 0.14 by 0.14 box collider, which is what lets them
        // strike each other as the wheel turns.
        column.AddComponent<BoxCollider>().size = new Vector3(0.14f, 0.14f, 1);
        GameObject key = Child("KeyboardKey", prefabs);
        key.AddComponent<KeyboardButton>();
        key.AddComponent<BoxCollider2D>();
        NewSprite("KeyboardKeySprite", key, "key").color = Color.white;
        Child("KeyboardKeyText", key).AddComponent<TextMesh>();
        // Both cars get a Rigidbody with gravity off, so only forces applied to them will move
        // them.
        GameObject[] sportsCars = { NewSprite("SportsCarRed", prefabs, "sportsCarRed").gameObject, NewSprite("SportsCarBlue", prefabs, "sportsCarBlue").gameObject };
        foreach (GameObject sportsCar in sportsCars) {
            sportsCar.AddComponent<Rigidbody>().useGravity = false;
        }
        GameObject firework = NewSprite("Firework", prefabs, "firework").gameObject;
        prefabs.SetActive(false);

        // Scores: child 0 the frame group (1 the final-round spot, 3 the animated frame), then
        // one panel a player.
        game.playerScores = Child("PlayerScores", null, 0, 6.2f);
        GameObject frameGroup = Child("PlayerFrameGroup", game.playerScores);
        Child("PlayerScoresBackground", frameGroup).AddComponent<Image>();
        Child("FinalRoundSpot", frameGroup, 0, -1.5f);
        Child("PlayerScoresShade", frameGroup).AddComponent<Image>();
        // The three frame sprites go to the controller, and the PlayerFrame image starts on the
        // first; the creation order here fixes the child indices of the frame group, so inserting
        // a child earlier shifts them.
        game.playerFrameSprites = new Sprite[] { NewSprite("playerFrame1"), NewSprite("playerFrame2"), NewSprite("playerFrame3") };
        Child("PlayerFrame", frameGroup).AddComponent<Image>().sprite = game.playerFrameSprites[0];
        GameObject[] playerPanels = new GameObject[GameController.PLAYERS];
        for (int i = 0; i < GameController.PLAYERS; i++) {
            playerPanels[i] = Child("Player" + (i + 1) + "Panel", game.playerScores, (i - 1) * 4f, 0);
            NewText("Player" + (i + 1) + "NameText", playerPanels[i], string.Empty);
            NewText("Player" + (i + 1) + "ScoreText", playerPanels[i], "0");
        }

        // The message text starts hidden; the controller keeps it as a GameObject together with a
        // default duration of 1.5.
        secondary.messageText = NewText("MessageText", null, string.Empty).gameObject;
        secondary.messageText.SetActive(false);
        secondary.defaultMessageDuration = 1.5f;
        game.categoryUiText = NewText("CategoryText", null, string.Empty);
        GameObject freeSpins = Child("FreeSpins", null);
        NewText("FreeSpinsLabelText", freeSpins, "Δωρεάν γυρίσματα:");
        game.freeSpinsText = NewText("FreeSpinsText", freeSpins, "0");

        // The board, above the wheel.
        GameObject board = Child("Board", null, 0, 3.6f);
        BoardController boardController = board.AddComponent<BoardController>();
        boardController.gameController = game;
        boardController.squareDimensions = new Vector2(0.5f, 0.6f);
        boardController.border = 0.05f;
        boardController.hiddenLetterColor = Color.white;
        boardController.revealedLetterColor = Color.cyan;
        boardController.typedLetterColor = Color.yellow;
        boardController.letterSquarePrefab = letterSquare;
        boardController.noLetterSquarePrefab = noLetterSquare;
        game.boardController = boardController;

        // The wheel turns about the world origin; its columns are laid at diameter / 2.04 under a
        // parent of their own and knock against the spike at the top.
        float diameter = 4f;
        GameObject wheelParent = Child("WheelParent", null);
        game.wheel = NewSprite("Wheel", wheelParent, "wheel").gameObject;
        Wheel wheel = game.wheel.AddComponent<Wheel>();
        game.wheel.AddComponent<BoxCollider>();
        // FreezePosition leaves only rotation; angular drag of 0.7 slows each spin, and a
        // maxAngularVelocity of 8 radians a second caps how fast a drag can turn it.
        Rigidbody wheelBody = game.wheel.AddComponent<Rigidbody>();
        wheelBody.useGravity = false;
        wheelBody.constraints = RigidbodyConstraints.FreezePosition;
        wheelBody.mass = 1;
        wheelBody.angularDrag = 0.7f;
        wheelBody.maxAngularVelocity = 8;
        wheel.gameController = game;
        wheel.diameter = diameter;
        wheel.spinForce = 48;
        wheel.wheelStopSpeed = 0.02f;
        wheel.columnPrefab = column;
        // The columns parent is a root object apart from WheelParent; it is also listed among the
        // objects the final round disables.
        wheel.columnsParent = Child("WheelColumns", null);
        GameObject spikeParent = Child("SpikeParent", null);
        wheel.spike = Child("Spike", spikeParent, 0, diameter / 2.04f);
        wheel.spike.AddComponent<Spike>();
        wheel.spike.AddComponent<BoxCollider>().size = new Vector3(0.14f, 0.14f, 1);
        Child("SpikeTip", wheel.spike, 0, 0.15f);

        // The keyboard slides with its parent; its keys go under an unscaled sibling.
        GameObject keyboardParent = Child("KeyboardParent", null, 0, -8);
        game.keyboard = NewSprite("Keyboard", keyboardParent, "keyboard").gameObject;
        KeyboardController keyboardController = game.keyboard.AddComponent<KeyboardController>();
        keyboardController.buttonPrefab = key;
        keyboardController.buttonsParent = Child("KeyboardButtons", keyboardParent);
        // Key, backspace and OK each get an enabled and a disabled sprite.
        keyboardController.buttonSprite = NewSprite("key");
        keyboardController.buttonSpriteDisabled = NewSprite("keyDisabled");
        keyboardController.backspaceButtonSprite = NewSprite("backspace");
        keyboardController.backspaceButtonSpriteDisabled = NewSprite("backspaceDisabled");
        keyboardController.okButtonSprite = NewSprite("ok");
        keyboardController.okButtonSpriteDisabled = NewSprite("okDisabled");
        keyboardController.dimensions = new Vector2(7.5f, 2.4f);
        keyboardController.keyboardYLimits = new Vector2(-8, -3.6f);
        keyboardController.okButtonText = "ΟΚ";

        // These references are set after every AddComponent call, so none of them exists during
        // the components' Awake.
        gameStateIO.boardController = boardController;
        gameStateIO.keyboardController = keyboardController;
        playerAI.gameController = game;
        playerAI.boardController = boardController;
        playerAI.keyboardController = keyboardController;

        // Dialogs.
        game.useFreeSpinDialog = NewDialog("UseFreeSpinDialog", "Θέλεις να χρησιμοποιήσεις ένα δωρεάν γύρισμα;");
        // The yes button uses the free spin through the controller and the no button makes the
        // player lose the turn.
        NewButton("UseFreeSpinButton", game.useFreeSpinDialog, "Ναι", game.FreeSpinUsedFromDialog);
        NewButton("PassFreeSpinButton", game.useFreeSpinDialog, "Όχι", game.LoseTurnFromDialog);

        game.abandonRoundDialog = NewDialog("AbandonRoundDialog", "Να εγκαταλειφθεί ο γύρος;");
        // Unlike the game dialog below, this controller receives the game controller, and its
        // OpenDialog opens the dialog from the abandon-round button.
        AbandonRoundDialogController abandonRound = game.abandonRoundDialog.AddComponent<AbandonRoundDialogController>();
        abandonRound.gameController = game;
        NewButton("AbandonRoundYesButton", game.abandonRoundDialog, "Ναι", abandonRound.YesButtonPressed);
        NewButton("AbandonRoundCancelButton", game.abandonRoundDialog, "Άκυρο", abandonRound.CancelButtonPressed);

        game.abandonGameDialog = NewDialog("AbandonGameDialog", "Έξοδος: να κρατηθεί το παιχνίδι για αργότερα;");
        AbandonGameDialogController abandonGame = game.abandonGameDialog.AddComponent<AbandonGameDialogController>();
        NewButton("AbandonGameYesButton", game.abandonGameDialog, "Ναι, κράτησέ το", abandonGame.YesButtonPressed);
        NewButton("AbandonGameNoButton", game.abandonGameDialog, "Όχι, σβήσε το", abandonGame.NoButtonPressed);
        NewButton("AbandonGameCancelButton", game.abandonGameDialog, "Άκυρο", abandonGame.CancelButtonPressed);

        // Scores dialog: child 2 the grid (header, one row a round, totals), child 3 the actions
        // in the order SecondaryGameController reads them.
        secondary.scoresDialog = NewDialog("ScoresDialog", "Βαθμολογία");
        Child("ScoresBackground", secondary.scoresDialog).AddComponent<Image>();
        GameObject grid = Child("ScoresGrid", secondary.scoresDialog);
        GameObject header = Child("ScoresHeaderRow", grid);
        for (int i = 1; i <= GameController.PLAYERS; i++) {
            NewText("ScoresHeaderPlayer" + i + "Text", header, string.Empty);
        }
        for (int r = 1; r <= GameController.GAME_ROUNDS + 1; r++) {
            string rowName = r <= GameController.GAME_ROUNDS ? "ScoresRound" + r : "ScoresTotal";
            GameObject scoresRow = Child(rowName + "Row", grid);
            NewText(rowName + "LabelText", scoresRow, r <= GameController.GAME_ROUNDS ? "Γύρος " + r : "Σύνολο");
            for (int i = 1; i <= GameController.PLAYERS; i++) {
                NewText(rowName + "Player" + i + "Text", scoresRow, "-");
            }
        }
        GameObject actions = Child("ScoresButtons", secondary.scoresDialog);
        // Only NextRoundButton starts active; the other four actions start hidden and keep their
        // places in the button order.
        NewButton("NextRoundButton", actions, "Επόμενος γύρος", secondary.NextRoundButtonPressed);
        NewButton("ScoresHomeButton", actions, "Αρχική", secondary.ScoresDialogHomeButtonPressed).gameObject.SetActive(false);
        NewButton("FinalRoundButton", actions, "Τελικός γύρος", secondary.FinalRoundButtonPressed).gameObject.SetActive(false);
        NewButton("PlayAgainButton", actions, "Νέο παιχνίδι", secondary.PlayAgainButtonPressed).gameObject.SetActive(false);
        NewButton("ShareButton", actions, "Κοινοποίηση", secondary.ShareButtonPressed).gameObject.SetActive(false);

        // Buttons.
        game.buyVowelButton = NewButton("BuyVowelButton", null, "Αγορά φωνήεντος", game.BuyVowelButtonPressed).gameObject;
        game.spellPhraseButton = NewButton("SpellPhraseButton", null, "Λύση", game.SpellPhraseButtonPressed).gameObject;
        // The abandon-round button is kept on the controller but starts hidden.
        game.abandonRoundButton = NewButton("AbandonRoundButton", null, "Εγκατάλειψη γύρου", abandonRound.OpenDialog).gameObject;
        game.abandonRoundButton.SetActive(false);
        NewButton("HomeButton", null, "Αρχική", game.HomeButtonPressed);
        // This scene makes its own settings dialog, opened with OpenDialog rather than the home
        // screen's OpenDialogWithoutPause.
        SettingsDialogController settings = NewSettingsDialog();
        NewButton("SettingsButton", null, "Ρυθμίσεις", settings.OpenDialog);

        // Final round.
        finalRound.wheelParent = wheelParent;
        finalRound.spikeParent = spikeParent;
        finalRound.board = board;
        finalRound.keyboard = game.keyboard;
        finalRound.finalRoundUI = Child("FinalRoundUI", null);
        NewText("FinalRoundPlayerText", finalRound.finalRoundUI, string.Empty);
        NewText("FinalRoundTimerText", finalRound.finalRoundUI, string.Empty);
        // A directional light is created here and hidden at the end of the method, with the
        // final-round UI.
        finalRound.directionalLight = Child("DirectionalLight", null).AddComponent<Light>();
        // The list holds the two action buttons, the abandon-round button, the wheel columns, the
        // free-spins group and the first three player panels.
        finalRound.gameObjectsToDisable = new GameObject[] {
            game.buyVowelButton, game.spellPhraseButton, game.abandonRoundButton, wheel.columnsParent, freeSpins,
            playerPanels[0], playerPanels[1], playerPanels[2]
        };
        finalRound.sportsCars = sportsCars;
        finalRound.sportsCarZ = -2;
        finalRound.sportsCarScale = 1.5f;
        finalRound.fireworkPrefab = firework;
        finalRound.fireworkLifetime = 3;
        // The fireworks area is given as a Vector3 of 8, 4 and -1; the fireworks last 3 and the
        // final round allows 30 seconds before its timeout.
        finalRound.fireworksArea = new Vector3(8, 4, -1);
        finalRound.timeoutSeconds = 30;
        finalRound.vowelSelectedColor = Color.yellow;
        finalRound.consonantSelectedColor = Color.green;

        // All dialogs, the final-round UI and the light are hidden together, after every child and
        // reference has been set.
        game.useFreeSpinDialog.SetActive(false);
        game.abandonRoundDialog.SetActive(false);
        game.abandonGameDialog.SetActive(false);
        secondary.scoresDialog.SetActive(false);
        finalRound.finalRoundUI.SetActive(false);
        finalRound.directionalLight.gameObject.SetActive(false);
    }

    /// <summary>
    /// Messages are joined with spaces, ": " or the player's name; "\\n" stands for a line break
    /// in the texts that are replaced.
    /// </summary>
    static void SetGameTexts(GameController game) {
        game.androidStoreUrl = "https://example.com/store/android";
        game.iosStoreUrl = "https://example.com/store/ios";
        game.shareImageUrl = "https://example.com/share.png";
        game.appTitleText = "Παιχνίδι λέξεων";
        game.playAppText = "Παίξε κι εσύ!";
        game.hasWonThePlayersText = "νίκησε τους παίκτες";
        game.andText = "και";
        game.roundText = "Γύρος";
        game.roundStartsWithPlayerText = "Ξεκινά ο παίκτης";
        game.itsPlayersTurnText = "Σειρά του παίκτη";
        game.spinWheelMessage = "Γύρισε τον τροχό!";
        game.bankruptText = "Χρεοκοπία!";
        game.loseTurnText = "Χάνεις τη σειρά σου!";
        game.freeSpinSelectedText = "Δωρεάν γύρισμα!";
        game.thePlayerText = "Ο παίκτης";
        game.wonFreeSpinText = "κέρδισε ένα δωρεάν γύρισμα!";
        game.freeSpinUsedText = "Χρησιμοποιεί δωρεάν γύρισμα";
        // The currency symbol is kept apart from the point texts, wonPointsMessage and pointsText.
        game.currencySymbol = "€";
        game.wonPointsMessage = "Κέρδισες";
        game.pointsText = "πόντους";
        game.theText = "Το";
        game.wasFoundText = "βρέθηκε";
        game.timeText = "φορά";
        game.timesText = "φορές";
        game.letterNotFoundText = "δεν υπάρχει";
        game.noMoreConsonantsText = "Δεν έμειναν σύμφωνα!";
        game.buyVowelOrSpellPhraseText = "Αγόρασε φωνήεν\\nή βρες τη φράση";
        game.buyVowelText = "Αγορά φωνήεντος";
        game.spellPhraseText = "Γράψε\\nτη φράση";
        game.willSpellPhraseText = "Θα πω τη φράση!";
        game.congratulationsText = "Συγχαρητήρια!";
        game.phraseNotFoundText = "Λάθος φράση!";
        game.roundWinnerOfText = "Νικητής του";
        game.round2Text = "ου γύρου";
        game.revealPhraseText = "Η φράση ήταν:";
        game.noRoundWinnerText = "Κανείς δεν κέρδισε τον γύρο";
        game.roundBonusText = "Μπόνους γύρου";
        game.gameWinnerText = "Νικητής\\nτου παιχνιδιού:";
        game.noPlayerWonText = "Κανείς δεν κέρδισε το παιχνίδι";
    }

    /// <summary>
    /// Every scene starts with its sound and music objects and the main camera.
    /// </summary>
    static void AddSoundMusicAndCamera() {
        // The AudioSource is added before SoundBase, so it already exists when that component's
        // Awake runs inside AddComponent.
        GameObject sound = Child("Sound", null);
        sound.AddComponent<AudioSource>();
        SoundBase soundBase = sound.AddComponent<SoundBase>();
        soundBase.buttonClick = NewClip("buttonClick");
        soundBase.bankrupt = NewClip("bankrupt");
        soundBase.carLost = NewClip("carLost");
        soundBase.carWon = NewClip("carWon");
        soundBase.changeTurn = NewClip("changeTurn");
        soundBase.freeSpinAvailable = NewClip("freeSpinAvailable");
        soundBase.freeSpinWon = NewClip("freeSpinWon");
        soundBase.letterFound = NewClip("letterFound");
        soundBase.letterOrPhraseNotFound = NewClip("letterOrPhraseNotFound");
        soundBase.loseTurn = NewClip("loseTurn");
        soundBase.phraseFound = NewClip("phraseFound");
        soundBase.spikeSound = NewClip("spikeSound");
        soundBase.tenSecondsBlip = NewClip("tenSecondsBlip");
        soundBase.tickTock = NewClip("tickTock");
        soundBase.winGame = NewClip("winGame");
        soundBase.winRound = NewClip("winRound");
        // The help and firework clips are arrays of three clips each.
        soundBase.helpClips = new AudioClip[] { NewClip("help1"), NewClip("help2"), NewClip("help3") };
        soundBase.fireworks = new AudioClip[] { NewClip("firework1"), NewClip("firework2"), NewClip("firework3") };

        GameObject music = Child("Music", null);
        music.AddComponent<AudioSource>();
        // MusicBase's Awake calls GetComponent<AudioSource>() and starts playback, so the
        // AudioSource must already be on the object; in the other order GetComponent would find
        // none and Awake would fail.
        music.AddComponent<MusicBase>().music = NewClip("music");

        // The camera sits 10 units back on z, and the MainCamera tag lets Camera.main find it.
        GameObject camera = Child("MainCamera", null, 0, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    /// <summary>
    /// The settings dialog of the home screen and the game: child 2 holds the music (0) and sound
    /// (1) buttons.
    /// </summary>
    static SettingsDialogController NewSettingsDialog() {
        // The dialog's message text is child 0 and the close button child 1, which puts the
        // toggles group at child 2.
        GameObject dialog = NewDialog("SettingsDialog", "Ρυθμίσεις");
        SettingsDialogController settings = dialog.AddComponent<SettingsDialogController>();
        NewButton("SettingsCloseButton", dialog, "Κλείσιμο", settings.CloseButtonPressed);
        GameObject toggles = Child("SettingsToggles", dialog);
        NewButton("MusicButton", toggles, "Μουσική", settings.MusicButtonPressed);
        NewButton("SoundButton", toggles, "Ήχοι", settings.SoundButtonPressed);
        // Each toggle has an on and an off sprite, for music and for sound.
        settings.musicOn = NewSprite("musicOn");
        settings.musicOff = NewSprite("musicOff");
        settings.soundOn = NewSprite("soundOn");
        settings.soundOff = NewSprite("soundOff");
        dialog.SetActive(false);
        return settings;
    }

    /// <summary>
    /// Every object in these scenes is made here; parenting uses false so that x, y and z are local
    /// to the parent, and with a null parent they are world coordinates.
    /// </summary>
    static GameObject Child(string name, GameObject parent, float x = 0, float y = 0, float z = 0) {
        GameObject gameObject = new GameObject(name);
        if (parent != null) {
            gameObject.transform.SetParent(parent.transform, false);
        }
        // The position is set after parenting, so it is always local, and any object made without
        // coordinates sits at its parent's origin.
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject;
    }

    static Text NewText(string name, GameObject parent, string text) {
        // The Text goes on its own new child, so the text object is named by the caller and never
        // shares an object with an Image.
        Text textComponent = Child(name, parent).AddComponent<Text>();
        textComponent.text = text;
        return textComponent;
    }

    /// <summary>
    /// A button: Image and Button, with its label as child 0.
    /// </summary>
    static Button NewButton(string name, GameObject parent, string label, UnityAction action) {
        // The Image is added before the Button and the label after it, so the label is the button
        // object's first child; for example, the name PlayButton gives a label object named
        // PlayButtonText.
        GameObject gameObject = Child(name, parent);
        gameObject.AddComponent<Image>();
        Button button = gameObject.AddComponent<Button>();
        NewText(name + "Text", gameObject, label);
        // The listener is added last and is the only one on the button, so each click runs exactly
        // the action passed in.
        button.onClick.AddListener(action);
        return button;
    }

    /// <summary>
    /// A dialog: a panel with its message Text as child 0. The caller hides it once built.
    /// </summary>
    static GameObject NewDialog(string name, string message) {
        // Dialogs are always roots; callers that nest one, as the delete confirmation does,
        // reparent it afterwards.
        GameObject dialog = Child(name, null);
        dialog.AddComponent<Image>();
        NewText(name + "Text", dialog, message);
        return dialog;
    }

    static Button NewCloseButton(string name, GameObject dialog) {
        // The lambda captures the dialog passed in, so each close button hides only its own
        // dialog.
        return NewButton(name, dialog, "Κλείσιμο", () => dialog.SetActive(false));
    }

    static SpriteRenderer NewSprite(string name, GameObject parent, string spriteName) {
        SpriteRenderer spriteRenderer = Child(name, parent).AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = NewSprite(spriteName);
        return spriteRenderer;
    }

    static Sprite NewSprite(string name) {
        // Each call makes a new 100 by 100 texture and a sprite covering all of it, pivoted at its
        // centre; at the default 100 pixels per unit that is one world unit square.
        Sprite sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static AudioClip NewClip(string name) {
        // Each call makes a new streamless clip of 44100 samples on one channel at 44100 Hz, which
        // is one second long.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }
}
