/*
 * Builds the menu scenes in code by creating objects and wiring their components together. Story
 * chains panels through StoryContinue.nextStory (intro, then letter, then application), with a
 * side branch of three refusal panels held by JobStory. Archetype stacks the archetype screen and
 * a salary panel inside one holder under a shaking canvas, then adds a loading transition and a
 * settings panel. Unlock shows newly unlocked archetypes. Fields are filled through Set with the
 * field name as a string, so the compiler won't catch a renamed field; buttons likewise name their
 * handler methods as strings on UiCalls.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Virtence.VText;

// The menu scenes: title, story, salary and archetype choice (with settings and loading tips), unlocks.
public static partial class Scenes
{
    static void Title()
    {
        Obj("TitleScreen").AddComponent<TitleScreen>().startScene = SceneRef("Story");
        Transform canvas = Canvas();
        BounceIn bounce = Text(canvas, "Logo", "OFFICE BEAT-'EM-UP").gameObject.AddComponent<BounceIn>();
        // The logo's bounce curve falls from 1 at time 0 to 0 at time 1.
        Set(bounce, "_bounceCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0)));
        Text(canvas, "PressStart", "PRESS Z TO START");
    }

    static void Story()
    {
        Obj("PlayerPromotion").AddComponent<PlayerPromotion>();
        Transform canvas = Canvas();
        JobStory story = canvas.gameObject.AddComponent<JobStory>();
        Set(canvas.gameObject.AddComponent<EscQuit>(), "_nextScene", SceneRef("Title"));

        // Only the panel named Intro starts active (see Panel). The letter is the only panel
        // created with isYes set.
        GameObject intro = Panel(canvas, "Intro", "Months without a job. The rent is due and the fridge is empty.", false);
        GameObject letter = Panel(canvas, "Letter", "A message from an old friend: \"My company is hiring. Shall I put in a word for you?\"", true);
        // Yes advances the letter's own StoryContinue to the application panel assigned below. No
        // goes to JobStory.SelectNo, and JobStory is the component that receives the refusal
        // panels.
        GameObject yes = Button(letter.transform, "Yes", "YES", letter.GetComponent<StoryContinue>(), "ContinueStory");
        Button(letter.transform, "No", "NO", story, "SelectNo");
        GameObject introNext = Button(intro.transform, "IntroNext", "CONTINUE", intro.GetComponent<StoryContinue>(), "ContinueStory");
        // The chain runs intro to letter to application. The letter's nextStory is assigned
        // further down, once the application panel exists.
        intro.GetComponent<StoryContinue>().nextStory = letter;

        GameObject[] noes =
        {
            Panel(canvas, "No1", "You stay in bed. The landlord knocks. Louder.", false),
            Panel(canvas, "No2", "The bank calls. Even the cat looks disappointed.", false),
            Panel(canvas, "No3", "You give up on the job, and on everything else.", false),
        };
        // The first two refusals lead back to the application through
        // JobStory.ContinueToApplication. The third ends the game through its
        // StoryContinue.EndGame and carries a QuitScreen that starts disabled.
        Button(noes[0].transform, "No1Back", "MAYBE I SHOULD APPLY...", story, "ContinueToApplication");
        Button(noes[1].transform, "No2Back", "FINE, I'LL APPLY", story, "ContinueToApplication");
        Button(noes[2].transform, "TheEnd", "THE END", noes[2].GetComponent<StoryContinue>(), "EndGame");
        noes[2].AddComponent<QuitScreen>().enabled = false;
        Set(story, "_noScenarios", noes);
        Set(story, "_mainChoices", letter);
        Set(story, "_yesButton", yes);

        GameObject application = Panel(canvas, "Application", "\"Great! Who should they ask for at the front desk?\" Your friend's name:", false);
        letter.GetComponent<StoryContinue>().nextStory = application;
        // The friend-name field calls Typing on every change, and Typing's component is given the
        // typing sound. Finishing the edit calls SaveFriendsName.
        GameObject field = Ui("FriendName", application.transform);
        TMP_InputField name = field.AddComponent<TMP_InputField>();
        JobInputField input = field.AddComponent<JobInputField>();
        Set(input, "_nameInput", name);
        Set(input, "_typingSound", Assets.Sound("Typing"));
        name.onValueChanged.AddListener(text => input.Typing());
        name.onEndEdit.AddListener(text => input.SaveFriendsName());
        // Created with no target because the NextSceneButton it must call doesn't exist yet. The
        // UiCalls target and its MouseSubmit handler are filled in once that component is added.
        GameObject next = Button(application.transform, "Continue", "CONTINUE", null, null);
        NextSceneButton button = next.AddComponent<NextSceneButton>();
        Set(button, "_nextScene", SceneRef("Archetype"));
        // The button knows two scenes: Archetype as _nextScene, and Office as
        // _skipToIfHasPassedNightmare.
        Set(button, "_skipToIfHasPassedNightmare", SceneRef("Office"));
        Set(button, "_sound", Assets.Sound("Click"));
        next.GetComponent<UiCalls>().target = button;
        next.GetComponent<UiCalls>().onClick = "MouseSubmit";

        // Events receives the intro's Continue button, the only button on the one panel that
        // starts active.
        Events(introNext);
    }

    /// <summary>
    /// Adds a StoryContinue holding the _isYes flag, plus a text child. Every panel starts inactive
    /// except the one named exactly Intro, so that name also decides which panel shows first.
    /// </summary>
    static GameObject Panel(Transform canvas, string name, string text, bool isYes)
    {
        GameObject panel = Ui(name, canvas);
        Set(panel.AddComponent<StoryContinue>(), "_isYes", isYes);
        Text(panel.transform, "Text", text);
        panel.SetActive(name == "Intro");
        return panel;
    }

    static void Archetype()
    {
        // Gets the same three managers as Unlock. Unlocks fills UnlockManager's archetype and move
        // lists.
        GameObject managers = Obj("Managers");
        managers.AddComponent<PlayerPromotion>();
        managers.AddComponent<GameProgressManager>();
        Unlocks(managers);
        Events();

        Transform canvas = Canvas();
        // The archetype screen and the salary panel both sit under Screens, inside the UIShake
        // object, so they share one parent transform.
        GameObject shake = Ui("Shake", canvas);
        shake.AddComponent<UIShake>();
        RectTransform holder = Ui("Screens", shake.transform).GetComponent<RectTransform>();
        Transform prefabs = Prefabs();

        GameObject screen = Ui("ArchetypeScreen", holder);
        ArchetypeManager manager = screen.AddComponent<ArchetypeManager>();
        Text(screen.transform, "Heading", "CHOOSE YOUR ARCHETYPE");
        // The name and description texts start empty and are handed to the manager.
        manager.archetypeName = Text(screen.transform, "ArchetypeName", "");
        manager.archetypeDescription = Text(screen.transform, "ArchetypeDescription", "");
        // Archetype cards go in a Row at x = -375 with 250 spacing; move icons go in a second Row
        // at (-120, -300) with 120 spacing.
        manager.architypesParent = Line(screen.transform, "Cards", -375, 0, 250);
        manager.movesParent = Line(screen.transform, "Moves", -120, -300, 120).gameObject;
        Set(manager, "_passiveHeading", Text(screen.transform, "PerkHeading", "STARTING PERK"));
        Set(manager, "_passiveDescription", Text(screen.transform, "PerkDescription", ""));
        Set(manager, "_passiveIcon", Picture(screen.transform, "PerkIcon"));
        Set(manager, "_nightmareScene", SceneRef("Nightmare"));
        Set(manager, "_nextScene", SceneRef("Office"));
        Set(manager, "_appearSound", Assets.Sound("Appear"));
        // The empty card objects are parented to the Prefabs transform, not to the visible screen.
        manager.emptyMoveCard = MoveCard(prefabs);
        manager.emptyArchetypeCard = ArchetypeCard(prefabs);
        Set(manager, "_transition", Transition(canvas));

        // Salary is called after the archetype screen and its manager exist, because the salary
        // screen is given both of them.
        Salary(holder, screen, manager);
        Settings(canvas);
    }

    /// <summary>
    /// Sizes both arrays to the archetype count. unlocked holds 1 or 0 from each archetype's own
    /// unlocked flag; three archetypes with only the first unlocked give {1, 0, 0}. trophyUnlock
    /// stays all zeros, as new int arrays start. With no archetypes both arrays are empty and the
    /// loop never runs. Only Punch is set as an always-unlocked move.
    /// </summary>
    static void Unlocks(GameObject managers)
    {
        UnlockManager unlocks = managers.AddComponent<UnlockManager>();
        unlocks._archetypes = Assets.Archetypes;
        unlocks.unlocked = new int[unlocks._archetypes.Length];
        unlocks.trophyUnlock = new int[unlocks._archetypes.Length];
        for (int i = 0; i < unlocks._archetypes.Length; i++)
        {
            unlocks.unlocked[i] = unlocks._archetypes[i].unlocked ? 1 : 0;
        }
        unlocks._alwaysUnlockedMoves = new[] { Assets.Move("Punch") };
    }

    /// <summary>
    /// Makes an empty UI object at (x, y) local to parent, gives it a Row with the given spacing,
    /// and returns its transform so cards can be parented to it.
    /// </summary>
    static Transform Line(Transform parent, string name, float x, float y, float spacing)
    {
        GameObject line = Ui(name, parent);
        line.transform.localPosition = new Vector3(x, y, 0);
        line.AddComponent<Row>().spacing = spacing;
        return line.transform;
    }

    static GameObject MoveCard(Transform prefabs)
    {
        // A bare move card: a background Image with an Icon picture child.
        GameObject card = Ui("MoveCard", prefabs);
        card.AddComponent<Image>();
        Picture(card.transform, "Icon");
        return card;
    }

    static GameObject ArchetypeCard(Transform prefabs)
    {
        GameObject go = Ui("ArchetypeCard", prefabs);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        ArchetypeCard card = go.AddComponent<ArchetypeCard>();
        // Locked archetypes are tinted dark grey (0.3, 0.3, 0.3) at full alpha.
        card.lockedColor = new Color(0.3f, 0.3f, 0.3f, 1f);
        Set(card, "_border", Picture(go.transform, "Border").gameObject);
        // The trophy picture starts hidden. The card keeps it as _trophy.
        GameObject trophy = Picture(go.transform, "Trophy", Assets.Sprite("Trophy")).gameObject;
        trophy.SetActive(false);
        Set(card, "_trophy", trophy);
        Set(card, "_clickSound", Assets.Sound("Click"));
        Set(card, "_hoverOverSound", Assets.Sound("Hover"));
        Set(card, "_noClickSound", Assets.Sound("No"));
        Set(card, "_avoidSound", Assets.Sound("Avoid"));
        // Calls hands over the same three method names that Salary assigns to onClick, onSelect
        // and onDeselect on UiCalls.
        Calls(go, card, "SelectCard", "ScaleIncrease", "DecreaseIncrease");
        return go;
    }

    static ArchetypeScreenTransition Transition(Transform canvas)
    {
        GameObject go = Obj("Transition");
        ArchetypeScreenTransition transition = go.AddComponent<ArchetypeScreenTransition>();
        // The tips screen is parented to the canvas but starts inactive. ThumbTips gets both a
        // VText and a TextMeshPro, plus three tip strings.
        GameObject thumb = Ui("ThumbScreen", canvas);
        thumb.SetActive(false);
        ThumbTips tips = thumb.AddComponent<ThumbTips>();
        Set(tips, "text", Obj("TipVText", thumb.transform).AddComponent<VText>());
        Set(tips, "TMProText", Obj("Tip", thumb.transform).AddComponent<TextMeshPro>());
        Set(tips, "_tips", new[]
        {
            "TIP: CHAIN YOUR MOVES WITH Z FOR COMBOS",
            "TIP: HOLD C IN AN ELEVATOR TO RIDE UP",
            "TIP: X WITH A FULL SPECIAL METER SLOWS TIME",
        });
        Set(transition, "_thumbScreen", thumb);
        Set(transition, "_loadingText", Text(canvas, "Loading", "LOADING...").gameObject);
        Set(transition, "_maskSphereTransform", Obj("MaskSphere", go.transform).transform);
        GameObject character = Obj("Character", go.transform);
        // Only the waist rigidbody is set kinematic. The two arm rigidbodies keep Unity's default,
        // non-kinematic setting.
        Rigidbody waist = Obj("Waist", character.transform).AddComponent<Rigidbody>();
        waist.isKinematic = true;
        Set(transition, "_characterWaist", waist.transform);
        Set(transition, "_characterArms", new[]
        {
            Obj("ArmL", character.transform).AddComponent<Rigidbody>(),
            Obj("ArmR", character.transform).AddComponent<Rigidbody>(),
        });
        Set(transition, "_music", Obj("Music", go.transform).AddComponent<AudioSource>());
        Set(transition, "_waveObject", Obj("Wave", go.transform));
        // Like the archetype manager, the transition is given both the Nightmare and Office
        // scenes.
        Set(transition, "_nightmareScene", SceneRef("Nightmare"));
        Set(transition, "_gameplayScene", SceneRef("Office"));
        return transition;
    }

    static void Salary(RectTransform holder, GameObject archetypeScreen, ArchetypeManager manager)
    {
        GameObject panel = Ui("SalaryPanel", holder);
        // The panel sits 1000 units above the archetype screen in the same holder, and
        // SalaryScreen receives that holder as _welcomeScreenHolder.
        panel.transform.localPosition = new Vector3(0, 1000, 0);
        SalaryScreen screen = panel.AddComponent<SalaryScreen>();
        Text(panel.transform, "Heading", "WHAT SALARY DO YOU ASK FOR?");
        TextMeshProUGUI description = Text(panel.transform, "SalaryDescription", "");
        // Three cards in a Row at x = -500, spaced 500 apart. All three share one description
        // text.
        Transform cards = Line(panel.transform, "Cards", -500, 0, 500);
        string[] titles = { "$10 AN HOUR", "$25 AN HOUR", "$60 AN HOUR" };
        string[] descriptions = { "Minimum wage. Normal difficulty.", "A fair wage. Hard: tougher enemies and boss.", "Executive pay. Very hard: much tougher enemies and boss." };
        Button[] buttons = new Button[titles.Length];
        for (int i = 0; i < titles.Length; i++)
        {
            GameObject go = Button(cards, "Salary" + i, titles[i], null, null);
            SalaryCard card = go.AddComponent<SalaryCard>();
            card.salaryScreen = screen;
            card.failSprite = Picture(go.transform, "Rejected", Assets.Sprite("Rejected")).gameObject;
            Set(card, "_border", Picture(go.transform, "Border").gameObject);
            Set(card, "_description", descriptions[i]);
            Set(card, "_descriptionText", description);
            // The loop index is the difficulty: 0 for $10, 1 for $25, 2 for $60.
            Set(card, "_difficultyLevel", i);
            Set(card, "_yesClickSound", Assets.Sound("Click"));
            Set(card, "_noClickSound", Assets.Sound("No"));
            Set(card, "_hoverOverSound", Assets.Sound("Hover"));
            UiCalls calls = go.GetComponent<UiCalls>();
            calls.target = card;
            // Only the $10 card is wired to SelectCard. Either other card calls Fail on click; for
            // i = 2 the $60 card goes to Fail. Every card also carries a Rejected picture as
            // failSprite.
            calls.onClick = i == 0 ? "SelectCard" : "Fail";
            calls.onSelect = "ScaleIncrease";
            calls.onDeselect = "DecreaseIncrease";
            buttons[i] = go.GetComponent<Button>();
        }
        Set(screen, "_architypeScreen", archetypeScreen);
        Set(screen, "_welcomeScreenHolder", holder);
        // The start card is card 0, the only one wired to SelectCard.
        Set(screen, "_startCard", buttons[0].GetComponent<SalaryCard>());
        Set(screen, "_archetypeManager", manager);
        Set(screen, "_appearSound", Assets.Sound("Appear"));
        Set(screen, "_salaryCards", buttons);
    }

    // Settings are clicked with the mouse on this screen (the cards keep the keyboard selection).
    static void Settings(Transform canvas)
    {
        GameObject panel = Ui("Settings", canvas);
        panel.transform.localPosition = new Vector3(0, -440, 0);
        Sprite on = Assets.Sprite("Checked");
        Sprite off = Assets.Sprite("Unchecked");
        SettingsMenu menu = panel.AddComponent<SettingsMenu>();
        menu.resolutionDropDown = Ui("Resolution", panel.transform).AddComponent<TMP_Dropdown>();
        menu.resolutionDropDown.onValueChanged.AddListener(menu.SetResolution); // its On Value Changed
        GameObject fullScreen = Button(panel.transform, "FullScreen", "FULL SCREEN", menu, "SetFullScreen");
        // The full-screen button starts showing the checked sprite. The menu also receives both
        // the checked and unchecked sprites.
        fullScreen.GetComponent<Image>().sprite = on;
        Set(menu, "_buttonImage", fullScreen.GetComponent<Image>());
        Set(menu, "_checkedIcon", on);
        Set(menu, "_uncheckedIcon", off);

        GameObject performance = Ui("Performance", panel.transform);
        // DisableLightForBetterPerformance is used twice: here as the mode switcher behind two
        // buttons, and in Lamp on each light with its per-mode flags.
        DisableLightForBetterPerformance modes = performance.AddComponent<DisableLightForBetterPerformance>();
        GameObject average = Button(performance.transform, "AveragePC", "AVERAGE PC", modes, "SetPerformance");
        GameObject weak = Button(performance.transform, "WeakPC", "WEAK PC", modes, "SetPerformanceWeak");
        Set(modes, "_buttonImage", average.GetComponent<Image>());
        Set(modes, "_buttonImageWeak", weak.GetComponent<Image>());
        Set(modes, "_checkedIcon", on);
        Set(modes, "_uncheckedIcon", off);

        GameObject lights = Obj("Lights");
        // Sun works in both modes, FillLight only on an average PC, and SpotLight in neither.
        Lamp(lights.transform, "Sun", true, true);
        Lamp(lights.transform, "FillLight", true, false);
        Lamp(lights.transform, "SpotLight", false, false);
    }

    static void Lamp(Transform parent, string name, bool onAveragePC, bool onWeakPC)
    {
        // Each lamp is a Light plus a DisableLightForBetterPerformance whose two flags say which
        // performance modes the light works in.
        GameObject go = Obj(name, parent);
        go.AddComponent<Light>();
        DisableLightForBetterPerformance lamp = go.AddComponent<DisableLightForBetterPerformance>();
        Set(lamp, "_worksOnAveragePC", onAveragePC);
        Set(lamp, "_worksOnWeakPC", onWeakPC);
    }

    static void Unlock()
    {
        // Same managers as Archetype, but Events is called only at the end, with the Continue
        // button.
        GameObject managers = Obj("Managers");
        managers.AddComponent<PlayerPromotion>();
        managers.AddComponent<GameProgressManager>();
        Unlocks(managers);
        Transform prefabs = Prefabs();

        Transform canvas = Canvas();
        Text(canvas, "Heading", "NEW ARCHETYPE UNLOCKED!");
        UnlockScreen screen = Ui("Unlocks", canvas).AddComponent<UnlockScreen>();
        screen.gameObject.AddComponent<Row>();
        // The unlock card is built under Prefabs and given to the screen as
        // _architypeUnlockPrefab. Its moves Row uses the same offsets and spacing as the archetype
        // screen's.
        GameObject card = Ui("UnlockCard", prefabs);
        UnlockArchitypeUI ui = card.AddComponent<UnlockArchitypeUI>();
        Set(ui, "_archetypeIcon", Picture(card.transform, "Icon"));
        Set(ui, "_archetypeName", Text(card.transform, "Name", ""));
        Set(ui, "_archetypeDescription", Text(card.transform, "Description", ""));
        Set(ui, "_movesParent", Line(card.transform, "Moves", -120, -300, 120));
        Set(ui, "_emptyMoveCard", MoveCard(prefabs));
        Set(screen, "_architypeUnlockPrefab", card);
        Set(screen, "_archetypeScene", SceneRef("Archetype"));
        // Continue calls UnlockScreen.Continue, and the screen also keeps the button as
        // _continueButton.
        GameObject next = Button(canvas, "Continue", "CONTINUE", screen, "Continue");
        Set(screen, "_continueButton", next);
        Events(next);
    }
}
