// The game's two scenes, menu and game, as the editor's scene files would hold them, built in code:
// named objects (the names are host/'s command names), their components, fields set to objects and
// one project method per listener. Roots are built inactive and activated last, so every Awake
// finds its fields set.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Index k of each string is the face of piece kind k as chosen in Game, from 0 for the general
    /// to 6 for the soldier, so all four strings must keep seven characters in the same kind order.
    /// </summary>
    const string RedGlyphs = "帥仕相傌俥炮兵", BlueGlyphs = "將士象馬車砲卒", RedWestern = "KAEHRCP", BlueWestern = "kaehrcp";

    public static void Menu()
    {
        // The root stays inactive while everything below it is built and wired; only the SetActive
        // at the end of Menu switches it on.
        GameObject root = Hide(UI("menu", null));
        UIMenu menu = root.AddComponent<UIMenu>();

        menu.MAIN = Panel("MAIN", root.transform, 0);
        Transform main = menu.MAIN.transform;
        main.gameObject.AddComponent<AdmobAffectedContent>().top = 100;
        Text title = Text("menu_title", main, "Chinese Chess");
        // The effect is given the Text it works on, which is the title just created on the same
        // object.
        title.gameObject.AddComponent<TextFocusEffect>().text = title;
        Button("single", main, menu.OnSinglePlay);
        Button("two_players", main, menu.On1vs1Play);
        Button("puzzle", main, menu.OnPosture);
        Button("online", main, menu.OnOnline);
        Button("leaderboard", main, menu.OnLeaderboard);
        Button("about", main, menu.OnAbout);
        Button("history", main, menu.OnHistory);
        Button("options", main, menu.OnOptionButton);
        // The back button of the main panel and the back buttons of about and history all call the
        // same UIMenu.OnBackButton.
        Button("back", main, menu.OnBackButton);

        // The about and history panels wait off screen to the right; UIMenu slides them in.
        menu.about = Panel("about", root.transform, 2000);
        Transform aboutPanel = menu.about.transform;
        AboutUI about = aboutPanel.gameObject.AddComponent<AboutUI>();
        UITabControl tabs = aboutPanel.gameObject.AddComponent<UITabControl>();
        Transform info = UI("about_info", aboutPanel).transform, games = UI("about_games", aboutPanel).transform;
        // Tabs and contents are filled in the same order, info first and games second, so tabs[i]
        // and contents[i] belong together.
        tabs.tabs = new[] { Button("info_tab", aboutPanel, null), Button("games_tab", aboutPanel, null) };
        tabs.contents = new[] { info.gameObject, games.gameObject };
        Button("rate", info, about.OnRate);
        Button("more_games", info, about.OnMoreGame);
        Button("fan_page", info, about.OnFBPage);
        Button("magic_line", games, about.OnMagicLine);
        Button("tank_amazing", games, about.OnTankAmazing);
        Button("chess_free", games, about.OnChessFree);
        Button("about_back", aboutPanel, menu.OnBackButton);

        menu.history = Panel("history", root.transform, 2000);
        Transform historyPanel = menu.history.transform;
        HistoryManager history = historyPanel.gameObject.AddComponent<HistoryManager>();
        // The cast holds because UI always adds a RectTransform; the row template is built under
        // this content object.
        history.content = (RectTransform)UI("history_content", historyPanel).transform;
        history.emptyRecordView = Text("history_empty", historyPanel, "No games yet").gameObject;
        // history_row is an inactive template: its HistoryView becomes history.model, and its
        // three texts and its open button are built under it.
        Transform row = Hide(UI("history_row", history.content)).transform;
        history.model = row.gameObject.AddComponent<HistoryView>();
        history.model.winOrLose = Text("win_or_lose", row);
        history.model.matchName = Text("match_name", row);
        history.model.timeAgo = Text("time_ago", row);
        Button("open", row, history.model.OnChoice);
        // latest starts on, and building it doesn't call OnLatestToggleChange.
        history.latest = Toggle("latest", historyPanel, history.OnLatestToggleChange, true);
        history.previous = Button("previous", historyPanel, history.OnPreviousPage);
        history.next = Button("next", historyPanel, history.OnNextPage);
        Button("clear", historyPanel, history.OnClear);
        Button("history_back", historyPanel, menu.OnBackButton);
        history.pageStatus = Text("page_status", historyPanel);

        // One MsgDialog serves two owners: the history panel's confirmations, and the online
        // dialog's messages when it is set again as online.msgDialog below.
        GameObject dialogObject = Hide(UI("dialog", root.transform));
        MsgDialog dialog = dialogObject.AddComponent<MsgDialog>();
        dialog.title = Text("title", dialogObject.transform);
        dialog.content = Text("content", dialogObject.transform);
        Button("yes", dialogObject.transform, dialog.OnYes);
        Button("no", dialogObject.transform, dialog.OnNo);
        history.confirmDialog = dialog;

        // Options builds its own inactive dialog under the root; the game scene calls the same
        // builder.
        menu.optionDialog = Options(root.transform);

        GameObject rateObject = Hide(UI("rate_dialog", root.transform));
        menu.rateDialog = rateObject.AddComponent<RateDialog>();
        // The three rate buttons call RateDialog's own handlers, not UIMenu's.
        Button("rate_yes", rateObject.transform, menu.rateDialog.OnYes);
        Button("rate_no", rateObject.transform, menu.rateDialog.OnNo);
        Button("rate_never", rateObject.transform, menu.rateDialog.OnNever);

        GameObject onlineObject = Hide(UI("online_dialog", root.transform));
        OnlineDialog online = menu.onlineDialog = onlineObject.AddComponent<OnlineDialog>();
        Text loading = Text("loading", onlineObject.transform, "Loading");
        loading.gameObject.AddComponent<LoadingEffect>().text = loading;
        // The loading text gets its LoadingEffect, pointed at itself, before Hide deactivates it;
        // online.loading holds that inactive object.
        online.loading = Hide(loading.gameObject);
        online.msgDialog = dialog;
        Button("play_random", onlineObject.transform, online.OnPlayRandomButton);
        Button("create_room", onlineObject.transform, online.OnCreateRoomButton);
        Button("lobby", onlineObject.transform, online.OnLobbyButton);
        Button("cancel", onlineObject.transform, online.OnCancelButton);

        // Only the root is switched on here; the dialogs, the history row and the loading text
        // were hidden on their own objects and stay inactive.
        root.SetActive(true);
    }

    public static void Game()
    {
        // None of the three roots is kept through scene loads, so loading another scene removes
        // them.
        GameObject boardObject = Hide(Child("board", null)), ui = Hide(UI("ui", null)), onlineObject = Hide(Child("online", null));
        GameSceneOnlineManager online = onlineObject.AddComponent<GameSceneOnlineManager>();

        // BoardManager comes before UIManager, so its Start resets the board first.
        BoardManager board = boardObject.AddComponent<BoardManager>();
        // All the red pieces are built first, then all the blue ones, each side in ChessType order
        // from General to Soldier5, and each is named by its side and type.
        foreach (ChessGroup group in new[] { ChessGroup.Red, ChessGroup.Blue })
        {
            bool red = group == ChessGroup.Red;
            for (ChessType type = ChessType.General; type <= ChessType.Soldier5; type++)
            {
                GameObject piece = Child((red ? "red_" : "blue_") + type, boardObject.transform);
                // The kind is the type's value halved and capped at 6: a type of value 5 gives
                // kind 2, the elephant glyph and ElephantChess, and any value of 12 or more gives
                // 6, the soldier; General is always 0.
                int kind = type == ChessType.General ? 0 : Math.Min((int)type / 2, 6);
                SpriteRenderer image = piece.AddComponent<SpriteRenderer>();
                // The sprite carries only the glyph as its name, so show prints that character for
                // the piece's cell.
                image.sprite = Sprite((red ? RedGlyphs : BlueGlyphs)[kind].ToString());
                Chess chess = kind switch
                {
                    0 => piece.AddComponent<GeneralChess>(),
                    1 => piece.AddComponent<AdvisorChess>(),
                    2 => piece.AddComponent<ElephantChess>(),
                    3 => piece.AddComponent<HorseChess>(),
                    4 => piece.AddComponent<ChariotChess>(),
                    5 => piece.AddComponent<CannonChess>(),
                    _ => piece.AddComponent<SoldierChess>(),
                };
                chess.chessGroup = group;
                chess.chessType = type;
                // chessSprite[0] is the same sprite the renderer got, and [1] is the western
                // letter of the same kind.
                chess.chessSprite = new[] { image.sprite, Sprite((red ? RedWestern : BlueWestern)[kind].ToString()) };
                if (chess is GeneralChess general)
                {
                    if (red)
                        board.redGeneral = general;
                    else
                        board.blueGeneral = general;
                }
            }
        }
        // The two move markers carry MoveablePoint, which tap looks up by point; they use the "*"
        // sprite and the blocked-move markers use "x", the names show prints.
        board.redPoint = Marker("red_point", boardObject.transform, Sprite("*")).gameObject.AddComponent<MoveablePoint>();
        board.bluePoint = Marker("blue_point", boardObject.transform, Sprite("*")).gameObject.AddComponent<MoveablePoint>();
        board.cantMoveRed = Marker("cant_move_red", boardObject.transform, Sprite("x")).gameObject;
        board.cantMoveBlue = Marker("cant_move_blue", boardObject.transform, Sprite("x")).gameObject;
        // The selection markers have no sprite, so show never draws them in a board cell.
        board.selectionFlash = Marker("selection_flash", boardObject.transform, null);
        board.selectionFlash.gameObject.AddComponent<SelectionFlash>();
        board.selectRedBig = Marker("select_red_big", boardObject.transform, null);
        board.selectRedSmall = Marker("select_red_small", boardObject.transform, null);
        board.selectBlueBig = Marker("select_blue_big", boardObject.transform, null);
        board.selectBlueSmall = Marker("select_blue_small", boardObject.transform, null);

        UIManager manager = ui.AddComponent<UIManager>();
        manager.me = View("me", "me", "You", ui.transform);
        manager.opponent = View("opponent", "opp", "Opponent", ui.transform);
        GameObject bottomBar = UI("bottom_bar", ui.transform);
        bottomBar.AddComponent<AdmobAffectedObject>().top = 100;
        // hud holds the three bottom-bar buttons in this order; undo calls BoardManager.Undo
        // directly rather than going through UIManager.
        manager.hud = new[]
        {
            Button("undo", bottomBar.transform, board.Undo),
            Button("options", bottomBar.transform, manager.OnOptionButton),
            Button("menu", bottomBar.transform, manager.OnMenuButton),
        };
        // ready calls GameSceneOnlineManager.OnReady, which sends a request with flag 8; the
        // server's reply for that flag with code 0 starts the online game.
        manager.readyButton = Button("ready", ui.transform, online.OnReady);
        manager.levelsButton = Button("levels", ui.transform, manager.OnLevelsButton);

        GameObject barObject = Hide(UI("review_bar", ui.transform));
        UIMatchReviewBar bar = manager.matchReviewBar = barObject.AddComponent<UIMatchReviewBar>();
        bar.rect = (RectTransform)barObject.transform;
        // One AudioSource is shared: the bar keeps it as dialogAppear, and AudioClient holds the
        // same source.
        bar.dialogAppear = barObject.AddComponent<AudioSource>();
        barObject.AddComponent<AudioClient>().audio = bar.dialogAppear;
        // The bar also keeps the bottom bar's RectTransform, which is a sibling under ui, not a
        // child of the bar.
        bar.bottomBar = (RectTransform)bottomBar.transform;
        bar.reviewButton = Button("review", barObject.transform, bar.OnPreviewMatch);
        bar.reviewText = Text("review_label", bar.reviewButton.transform);
        bar.nextButton = Button("next_game", barObject.transform, bar.OnNextMatch);
        bar.playButton = Button("play", barObject.transform, bar.OnPlayButton);
        bar.playButtonText = Text("play_label", bar.playButton.transform);

        GameObject resultObject = Hide(UI("puzzle_result", ui.transform));
        PostureResultDialog result = manager.postureResultDialog = resultObject.AddComponent<PostureResultDialog>();
        result.title = Text("title", resultObject.transform);
        result.messageWin = Text("message_win", resultObject.transform, "Solved!");
        result.messageLose = Text("message_lose", resultObject.transform, "Not solved.");
        Button("result_menu", resultObject.transform, result.OnMenu);
        Button("replay", resultObject.transform, result.OnReplay);
        result.nextButton = Button("next_level", resultObject.transform, result.OnNext);

        // Six opponents from the easiest to the strongest, in the order of the dialog's handlers.
        GameObject opponentsObject = Hide(UI("opponents", ui.transform));
        SelectOpponentDialog select = manager.selectOpponentDialog = opponentsObject.AddComponent<SelectOpponentDialog>();
        // levels, names and choices are parallel arrays: index i gives a card's object name, its
        // opponent's name and its handler, so all three must keep six entries in the same order.
        string[] levels = { "easy", "normal", "hard", "very_hard", "nightmare", "legendary" };
        string[] names = { "Little Pawn", "Village Teacher", "Tea House Master", "Provincial Champion", "Iron General", "Grandmaster Zhou" };
        UnityAction[] choices = { select.OnEasy, select.OnNormal, select.OnHard, select.OnVeryHard, select.OnNightMare, select.OnLegendary };
        // Here name is the dialog's own array of name Texts, not the object's name; it and avatar
        // are filled one card per loop step.
        select.name = new Text[6];
        select.avatar = new RawImage[6];
        for (int i = 0; i < 6; i++)
        {
            // Each card is the button itself; its name text and its avatar are children named
            // after the level.
            Transform card = Button(levels[i], opponentsObject.transform, choices[i]).transform;
            select.name[i] = Text(levels[i] + "_name", card, names[i]);
            select.avatar[i] = UI(levels[i] + "_avatar", card).AddComponent<RawImage>();
            // The texture carries only a name, "avatar_" followed by the level.
            select.avatar[i].texture = new Texture { name = "avatar_" + levels[i] };
        }

        manager.levelsDialog = Hide(UI("levels_dialog", ui.transform));
        DialogEffect levelsPanel = DialogPanel("levels_panel", manager.levelsDialog.transform);
        Button levelButton = Button("level", UI("level_list", levelsPanel.transform).transform, null);
        // The single level button is hidden and becomes the PostureModelView template in
        // manager.levelModel; its two images and its text are children of it.
        PostureModelView level = manager.levelModel = Hide(levelButton.gameObject).AddComponent<PostureModelView>();
        level.resolvedImg = UI("resolved", level.transform).AddComponent<Image>();
        level.levelTxt = Text("level_text", level.transform);
        level.flash = UI("level_flash", level.transform).AddComponent<Image>();
        // The listener is added only now because OnChoice belongs to the view created above, which
        // is why the button was built with a null call.
        levelButton.onClick.AddListener(level.OnChoice);
        // Closing goes through the panel's DialogEffect.WillDisable, not through a direct hide of
        // the dialog.
        Button("levels_close", levelsPanel.transform, levelsPanel.WillDisable);

        // MsgText stays active for MonoSingleton's lookup; its Text is what shows and hides.
        MsgText msg = UI("msg", ui.transform).AddComponent<MsgText>();
        msg.text = Text("msg_text", msg.transform);
        Hide(msg.text.gameObject);

        // The game scene keeps only the dialog's GameObject, whereas the menu keeps the
        // OptionsDialog component itself.
        manager.optionDialog = Options(ui.transform).gameObject;

        // The activation order is board, then ui, then online, so the board's scripts wake before
        // UIManager and GameSceneOnlineManager.
        boardObject.SetActive(true);
        ui.SetActive(true);
        onlineObject.SetActive(true);
    }

    /// <summary>
    /// The options dialog of both scenes, inactive.
    /// </summary>
    static OptionsDialog Options(Transform parent)
    {
        // This returns the component on the inactive options object; the panel with its
        // DialogEffect is built inside it.
        OptionsDialog options = Hide(UI("options", parent)).AddComponent<OptionsDialog>();
        Transform panel = DialogPanel("options_panel", options.transform).transform;
        ToggleGroup skins = UI("skins", panel).AddComponent<ToggleGroup>();
        // Of the two skin toggles only the default one has a listener; because both share a group,
        // switching western on turns default off, which still calls OnChessSkinChanged.
        options.defaultSkin = Choice("skin_default", skins, options.OnChessSkinChanged);
        options.westernSkin = Choice("skin_western", skins, null);
        options.hanziDopdown = UI("hanzi", panel).AddComponent<Dropdown>();
        // The dropdown passes its index to OnWesternPieceWithHanzi, and the choose command sets
        // that index.
        options.hanziDopdown.onValueChanged.AddListener(options.OnWesternPieceWithHanzi);
        options.music = Toggle("music", panel, options.OnMusicChanged);
        options.sound = Toggle("sound", panel, options.OnSoundChanged);
        options.vibrate = Toggle("vibrate", panel, options.OnVibrateChanged);
        ToggleGroup first = UI("first_move", panel).AddComponent<ToggleGroup>();
        // The three first-move toggles share one group, and each has its own handler.
        options.auto = Choice("first_auto", first, options.OnAutoMoveChanged);
        options.ai = Choice("first_computer", first, options.OnAIMoveChanged);
        options.me = Choice("first_me", first, options.OnMeMoveChanged);
        ToggleGroup languages = UI("languages", panel).AddComponent<ToggleGroup>();
        // The languages array keeps the order en, vi, cn, tw, jp, and the object names are those
        // codes.
        options.languages = new[]
        {
            Choice("en", languages, options.OnLangEnChanged),
            Choice("vi", languages, options.OnLangViChanged),
            Choice("cn", languages, options.OnLangCnChanged),
            Choice("tw", languages, options.OnLangTwChanged),
            Choice("jp", languages, options.OnLangJpChanged),
        };
        Button("ok", panel, options.OnOKButton);
        return options;
    }

    /// <summary>
    /// A plain child object (a root when parent is null).
    /// </summary>
    public static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    static GameObject UI(string name, Transform parent)
    {
        GameObject go = Child(name, parent);
        // Every UI object gets a RectTransform, which Panel and the history content rely on when
        // they cast.
        go.AddComponent<RectTransform>();
        return go;
    }

    static GameObject Hide(GameObject go)
    {
        // Hide returns its argument, so it can wrap a builder call and still yield the object.
        go.SetActive(false);
        return go;
    }

    static Sprite Sprite(string name)
    {
        // A sprite here is only a name, and that name is what show prints for a board cell.
        return new Sprite { name = name };
    }

    static Text Text(string name, Transform parent, string text = null)
    {
        Text label = UI(name, parent).AddComponent<Text>();
        // A missing text stays null, and show lists only texts that are neither null nor empty.
        label.text = text;
        return label;
    }

    /// <summary>
    /// A button with its Image; call is null where the listener is added by a script.
    /// </summary>
    static Button Button(string name, Transform parent, UnityAction call)
    {
        GameObject go = UI(name, parent);
        Button button = go.AddComponent<Button>();
        // The Image goes on the same object and becomes the button's target graphic.
        button.image = go.AddComponent<Image>();
        if (call != null)
            button.onClick.AddListener(call);
        return button;
    }

    /// <summary>
    /// isOn is set before the listener, as a saved scene holds it: no event at load.
    /// </summary>
    static Toggle Toggle(string name, Transform parent, UnityAction<bool> call, bool on = false)
    {
        Toggle toggle = UI(name, parent).AddComponent<Toggle>();
        toggle.isOn = on;
        if (call != null)
            toggle.onValueChanged.AddListener(call);
        return toggle;
    }

    static Toggle Choice(string name, ToggleGroup group, UnityAction<bool> call)
    {
        // The toggle is placed under the group's object and then joined to that group.
        Toggle toggle = Toggle(name, group.transform, call);
        toggle.group = group;
        return toggle;
    }

    static StackEffect Panel(string name, Transform parent, float left)
    {
        GameObject go = UI(name, parent);
        ((RectTransform)go.transform).offsetMin = new Vector2(left, 0);
        StackEffect effect = go.AddComponent<StackEffect>();
        effect.left = left;
        return effect;
    }

    /// <summary>
    /// A dialog's inner panel: DialogEffect scales it and fades its Image.
    /// </summary>
    static DialogEffect DialogPanel(string name, Transform parent)
    {
        GameObject go = UI(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<DialogEffect>();
    }

    /// <summary>
    /// An inactive board marker drawn above the pieces (order 1, a moving piece 10).
    /// </summary>
    static SpriteRenderer Marker(string name, Transform board, Sprite sprite)
    {
        SpriteRenderer marker = Hide(Child(name, board)).AddComponent<SpriteRenderer>();
        marker.sprite = sprite;
        // Order 5 puts a shown marker above renderers of lower order, so in show it replaces the
        // piece in that cell.
        marker.sortingOrder = 5;
        return marker;
    }

    static OpponentView View(string name, string prefix, string playerName, Transform parent)
    {
        Transform view = UI(name, parent).transform;
        // The gold row is made first because the gold text is its child, and it starts hidden.
        GameObject goldRow = Hide(UI(prefix + "_gold_row", view));
        return new OpponentView
        {
            avatar = UI(prefix + "_avatar", view).AddComponent<RawImage>(),
            name = Text(prefix + "_name", view, playerName),
            goldRow = goldRow,
            gold = Text(prefix + "_gold", goldRow.transform),
            time = Text(prefix + "_time", view),
            score = Text(prefix + "_score", view, "0"),
            flash = UI(prefix + "_flash", view).AddComponent<AvatarFlash>(),
        };
    }
}
