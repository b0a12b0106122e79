// The menu scene ("IntroScene"): UIManager with header, footer, the screen strip (store, deck, fight, clan, replay),
// popups and overlays, and the prefabs of the rows the screens instantiate.
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Builds the menu scene entirely in code. Each part is created under the canvas, then wired to its
/// handler through SceneBuilder's Set, where the string names the field being filled. Parts that
/// others take are made first: the card prefab, then the popups, then the screens.
/// </summary>
public static class IntroScene {
    // The lucky box objects, named by the box kinds of the boxStore table (the loot display matches them by name).
    private static readonly string[] boxKinds = { "free_box", "battle_box", "loot_box", "battalion_box", "regiment_box", "division_box" };

    /// <summary>
    /// Order matters here. The card prefab is made first because the deck screen and the commander
    /// choice both take it. The upgrade popup comes before the card info, which comes before the
    /// commander info, because each takes the one before it. The UIManager's fields are set only
    /// after every part they point to exists.
    /// </summary>
    public static void Build() {
        CardHandler cardPrefab = Card("Card", null, true);
        EngineLoop.MakePrefab(cardPrefab.gameObject);

        // The canvas gets a RectTransform through UI, so GameHost.OnScreen treats everything under
        // it as UI and checks it against the screen's rectangle.
        GameObject canvas = UI("Canvas", null);
        canvas.AddComponent<Canvas>();
        UIManager ui = canvas.AddComponent<UIManager>();
        Transform root = canvas.transform;

        HeaderHandler header = Add<HeaderHandler>("Header", root);
        XPDisplayHandler xp = Add<XPDisplayHandler>("XPDisplay", header.transform);
        // XP level, XP text and fill bar all sit under XPDisplay, which the header then holds.
        Set(xp, "lvlTF", Label("PlayerLevel", xp.transform));
        Set(xp, "xpTF", Label("XP", xp.transform));
        Set(xp, "xpFillBar", Add<Image>("XPBar", xp.transform));
        Set(header, "xpDisplay", xp);
        // Coins and gems are Text labels with a StatHandler on the same object; see Counter.
        Set(header, "scDisplay", Counter("Coins", header.transform));
        Set(header, "hcDisplay", Counter("Gems", header.transform));

        GameObject footer = Object("Footer", root);
        // The tab order matches the screen array built below: store, deck, fight, clan, replay.
        string[] tabs = { "StoreTab", "DeckTab", "FightTab", "ClanTab", "ReplayTab" };
        FooterButtonHandler[] footerButtons = new FooterButtonHandler[tabs.Length];
        for (int i = 0; i < tabs.Length; i++) {
            // Maps tab positions 0..4 to screen indices -2..2, so FightTab (i = 2) presses index 0
            // and StoreTab (i = 0) presses -2. The variable is declared inside the loop, so each
            // lambda keeps its own value rather than the last one.
            int index = i - 2;
            Button tab = Button(tabs[i], footer.transform, () => ui.OnButtonPressed(index));
            footerButtons[i] = tab.gameObject.AddComponent<FooterButtonHandler>();
            // Each footer button gets a one-element animations array holding its own Animator,
            // played by the state name "Selected".
            Set(footerButtons[i], "animations", new[] { tab.gameObject.AddComponent<Animator>() });
            Set(footerButtons[i], "animName", "Selected");
        }

        MenuScreenScrollManager strip = UI("Screens", root).AddComponent<MenuScreenScrollManager>();
        // A linear curve from (0, 0) to (1, 1), so a slide between screens moves at a constant
        // rate.
        Set(strip, "screenAnimCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
        Set(strip, "footerButtons", footerButtons);

        // Popups and overlays lie over the screens.
        CardUpgradePopupHandler upgradePopup = UpgradePopup(root);
        CardInfoPopupHandler cardInfo = CardInfo(root, upgradePopup);
        CommanderInfoPopupHandler commanderInfo = CommanderInfo(root, cardInfo);
        // The commander choice is built here, not in its own method. Its grid holds commander
        // cards made from the shared card prefab.
        SelectCommanderPopupHandler commanderChoice = Add<SelectCommanderPopupHandler>("CommanderChoice", root);
        Label("Title", commanderChoice.transform, "CHOOSE A COMMANDER");
        Set(commanderChoice, "cardScrollerContent", Add<GridLayoutGroup>("Commanders", commanderChoice.transform));
        Set(commanderChoice, "UnitCardPrefab", cardPrefab);
        Button("CloseChoice", commanderChoice.transform, commanderChoice.ClosePopup);

        // Indices -2..2 place the screens at local x -2000, -1000, 0, 1000 and 2000.
        // GameHost.OnScreen drops UI outside half the screen's width, so on a screen narrower than
        // 2000 pixels a screen 1000 units aside neither shows nor takes clicks. Only the one slid
        // to the centre does. The replay screen takes no extra wiring beyond its title.
        ScreenHandlerBase[] screens = {
            Store(Screen<StoreScreenHandler>(strip, -2, "STORE")),
            Deck(Screen<DeckScreenHandler>(strip, -1, "DECK"), cardPrefab, cardInfo, commanderInfo, commanderChoice),
            Fight(Screen<FightScreenHandler>(strip, 0, "FIGHT"), root),
            Clan(Screen<ClanScreenHandler>(strip, 1, "CLAN")),
            Screen<ReplayScreenHandler>(strip, 2, "REPLAYS")
        };

        PopupManager popups = Add<PopupManager>("Popups", root);
        // The message popup lies under the overlay object, so it shows and hides with the overlay.
        GameObject overlay = Object("PopupOverlay", popups.transform);
        PopupMessageHandler message = Add<PopupMessageHandler>("Message", overlay.transform);
        Set(message, "headerTF", Label("MessageHeader", message.transform));
        Set(message, "bodyTF", Label("MessageBody", message.transform));
        // CloseMessage reports to the popup manager rather than to the message, so the manager
        // decides what closes.
        Button("CloseMessage", message.transform, popups.PopupCloseCallback);
        Set(popups, "overlay", overlay);
        Set(popups, "messagePopup", message);
        // Deactivated after wiring: GameHost's Show, Click and Active skip objects not active in
        // the hierarchy, so the message and its button stay out of the player's view until the
        // overlay is turned on.
        overlay.SetActive(false);

        // Starts hidden. The UIManager gets it as its loading overlay.
        GameObject loading = Label("Loading", root, "LOADING...").gameObject;
        loading.SetActive(false);

        Set(ui, "loadingOverlay", loading);
        Set(ui, "screenNavigationManager", strip);
        Set(ui, "screens", screens);
        Set(ui, "headerInstance", header);
        Set(ui, "footer", footer);
        Set(ui, "luckyBoxDisplay", LootDisplay(root));
        Set(ui, "popupManager", popups);

        // Hidden only after their children are built and wired, so the popups start closed while
        // every reference inside them stays set.
        foreach (Component popup in new Component[] { upgradePopup, cardInfo, commanderInfo, commanderChoice }) {
            popup.gameObject.SetActive(false);
        }
    }

    /// <summary>A screen of the strip, 1000 units aside per index as MenuScreenScrollManager slides them.</summary>
    private static T Screen<T>(MenuScreenScrollManager strip, int index, string title) where T : ScreenHandlerBase {
        // The object name is the type's name without "Handler", e.g. StoreScreenHandler becomes
        // "StoreScreen".
        GameObject screen = Object(typeof(T).Name.Replace("Handler", ""), strip.transform);
        screen.transform.localPosition = new Vector3(index * 1000f, 0f, 0f);
        Label("Screen", screen.transform, title);
        T handler = screen.AddComponent<T>();
        // The handler's index is the same number that set its position, so strip slides and footer
        // presses agree.
        Set(handler, "index", index);
        return handler;
    }

    private static FightScreenHandler Fight(FightScreenHandler fight, Transform root) {
        Transform t = fight.transform;
        ProfileInfoHandler profile = Add<ProfileInfoHandler>("Profile", t);
        Set(profile, "nameTF", Label("PlayerName", profile.transform));
        Set(profile, "clanNameTF", Label("ClanName", profile.transform));
        Set(profile, "clanEmblemHolder", Add<Image>("ClanEmblem", profile.transform));
        Set(profile, "trophiesCountTF", Label("Trophies", profile.transform));
        Set(fight, "profileDisplay", profile);
        Set(fight, "arenaNameTF", Label("Arena", t));
        // Inp_PlayerName is a public field and is assigned directly, not through Set.
        fight.Inp_PlayerName = Add<InputField>("NameInput", t);
        // GameHost.Type sets the field's text and then calls this entry, so typing a name ends
        // with SetPlayerName, as ending the edit does in the scene.
        Scenes.EndEdit[fight.Inp_PlayerName] = fight.SetPlayerName;
        Set(fight, "lootCrateDisplay", Chests(t));
        // The game mode is passed as its int value, the parameter type of OnStartSinglePlayer.
        Button("SinglePlayer", t, () => fight.OnStartSinglePlayer((int)GameManager.GameModes.random));
        // The CanvasGroup is added on the Multiplayer button's own object, so the fight screen
        // controls that button through it.
        fight.CG_Multiplayer = Button("Multiplayer", t, () => fight.OnJoinGame((int)GameManager.GameModes.random)).gameObject.AddComponent<CanvasGroup>();
        foreach (string cmd in new[] { "news", "ladder", "achievements", "tournament" }) {
            // Button names capitalise the command, "news" to "News", while the handler gets the
            // lower-case string. The foreach variable is fresh each pass, so each button passes
            // its own command.
            Button(char.ToUpper(cmd[0]) + cmd.Substring(1), t, () => fight.OnButtonPressed(cmd));
        }

        LadderPopupHandler ladder = Add<LadderPopupHandler>("LadderPopup", root);
        Transform l = ladder.transform;
        Set(ladder, "ladderNameTF", Label("LadderName", l));
        Set(ladder, "timeRemainingTF", Label("TimeLeft", l));
        // Three prize displays, Prize1 to Prize3, each with an icon, places and amount.
        prizeDisplayHandler[] prizes = new prizeDisplayHandler[3];
        for (int i = 0; i < prizes.Length; i++) {
            prizes[i] = Add<prizeDisplayHandler>("Prize" + (i + 1), l);
            Set(prizes[i], "icon", Add<Image>("Icon", prizes[i].transform));
            Set(prizes[i], "positionTF", Label("PrizePlaces", prizes[i].transform));
            Set(prizes[i], "amountTF", Label("PrizeAmount", prizes[i].transform));
        }
        Set(ladder, "prizeDisplayElements", prizes);
        Set(ladder, "ladderContentHolder", Object("LadderRows", l).transform);
        // Made with no parent, so it lies outside the canvas, and is then turned into the ladder's
        // row prefab. Rows go under LadderRows.
        LeaderboardDisplayHandler row = Add<LeaderboardDisplayHandler>("LadderRow", null);
        Set(row, "positionTF", Label("Rank", row.transform));
        Set(row, "usernameTF", Label("Player", row.transform));
        Set(row, "trophyTF", Label("Score", row.transform));
        EngineLoop.MakePrefab(row.gameObject);
        Set(ladder, "ladderEntryPrefab", row);
        Button("CloseLadder", l, ladder.Close);
        Set(fight, "ladderPopup", ladder);

        NewsPopupHandler news = Add<NewsPopupHandler>("NewsPopup", root);
        Set(news, "scrollerContent", Object("NewsList", news.transform).transform);
        // The news row is made the same way: parentless, made a prefab, and filled under NewsList.
        NewsEntryHandler entry = Add<NewsEntryHandler>("NewsEntry", null);
        Set(entry, "headerTF", Label("Headline", entry.transform));
        Set(entry, "bodyTF", Label("Body", entry.transform));
        EngineLoop.MakePrefab(entry.gameObject);
        Set(news, "newsEntryPrefab", entry);
        Button("CloseNews", news.transform, news.Close);
        Set(fight, "newsPopup", news);

        AchievementPopupHandler achievements = Add<AchievementPopupHandler>("AchievementsPopup", root);
        Set(achievements, "scrollerContent", Object("AchievementList", achievements.transform).transform);
        AchievementDisplayHandler achievement = Add<AchievementDisplayHandler>("AchievementRow", null);
        Set(achievement, "icon", Add<Image>("Icon", achievement.transform));
        Set(achievement, "nameTF", Label("Achievement", achievement.transform));
        Set(achievement, "descriptionTF", Label("Goal", achievement.transform));
        // Three "*" labels, all named Star, serve as the achievement's level icons.
        GameObject[] stars = new GameObject[3];
        for (int i = 0; i < stars.Length; i++) {
            stars[i] = Label("Star", achievement.transform, "*").gameObject;
        }
        Set(achievement, "levelIcons", stars);
        EngineLoop.MakePrefab(achievement.gameObject);
        Set(achievements, "achievementPrefab", achievement);
        Button("CloseAchievements", achievements.transform, achievements.Close);
        Set(fight, "achievementPopup", achievements);

        // As with the scene's other popups, these are hidden only after wiring, so the fight
        // screen's buttons open them from a closed start.
        foreach (Component popup in new Component[] { ladder, news, achievements }) {
            popup.gameObject.SetActive(false);
        }
        return fight;
    }

    /// <summary>The chest panel: free chest, daily loot counter and the battle chest's gauge of five pips.</summary>
    private static LootCrateDisplayHandler Chests(Transform parent) {
        LootCrateDisplayHandler chests = Add<LootCrateDisplayHandler>("Chests", parent);
        Transform t = chests.transform;
        Set(chests, "freeChestTimeRemainingTF", Label("FreeChest", t));
        // The free chest button's click goes to the chest panel's own handler.
        Set(chests, "freeChestButton", Button("OpenFreeChest", t, chests.OnFreeChestClick));
        Set(chests, "freeChestAnim", Object("FreeChestGlow", t));
        Set(chests, "chestCounterTF", Label("DailyChests", t));
        GameObject bar = Object("BattleGauge", t);
        // Five pips, Pip1 to Pip5, each with two labels both named Gauge. "#" is the active icon
        // and "-" the inactive one, so the shown pips read the gauge's fill.
        BattleChestBlockHandler[] pips = new BattleChestBlockHandler[5];
        for (int i = 0; i < pips.Length; i++) {
            pips[i] = Add<BattleChestBlockHandler>("Pip" + (i + 1), bar.transform);
            Set(pips[i], "activeIcon", Label("Gauge", pips[i].transform, "#").gameObject);
            Set(pips[i], "inactiveIcon", Label("Gauge", pips[i].transform, "-").gameObject);
        }
        Set(chests, "battleChestCounters", pips);
        Set(chests, "battleChestBar", bar);
        Set(chests, "battleChestTimeRemainingTF", Label("BattleChest", t).gameObject);
        Set(chests, "battleChestButton", Button("OpenBattleChest", t, chests.OnBattleChestClick));
        Set(chests, "battleChestAnim", Object("BattleChestGlow", t));
        return chests;
    }

    private static DeckScreenHandler Deck(DeckScreenHandler deck, CardHandler cardPrefab, CardInfoPopupHandler cardInfo,
            CommanderInfoPopupHandler commanderInfo, SelectCommanderPopupHandler commanderChoice) {
        Transform t = deck.transform;
        // Three deck slots, Deck1 to Deck3, with indices 0..2. Each gets its own Button whose
        // click goes to that slot's handler, so "click Deck2" picks the slot with index 1.
        HandSelectorHandler[] slots = new HandSelectorHandler[3];
        for (int i = 0; i < slots.Length; i++) {
            slots[i] = Add<HandSelectorHandler>("Deck" + (i + 1), t);
            Set(slots[i], "index", i);
            Set(slots[i], "icon", Add<Image>("Icon", slots[i].transform));
            Set(slots[i], "selectedHighlight", Add<Image>("Highlight", slots[i].transform));
            slots[i].gameObject.AddComponent<Button>().onClick.AddListener(slots[i].OnButtonClick);
        }
        Set(deck, "handSlots", slots);
        Set(deck, "commanderNameTF", Label("CommanderName", t));
        Set(deck, "commanderDisplayCard", Card("Commander", t, true));
        Set(deck, "commanderUnitDisplayCard", Card("HeroUnit", t, true));
        // Eight hand cards, Hand1 to Hand8, with indices 0..7. They are clickable cards, so each
        // carries a Button.
        CardHandler[] hand = new CardHandler[8];
        for (int i = 0; i < hand.Length; i++) {
            hand[i] = Card("Hand" + (i + 1), t, true);
            Set(hand[i], "index", i);
        }
        Set(deck, "playerHandDisplay", hand);
        Set(deck, "averageCostTF", Label("AverageCost", t));
        Set(deck, "cardScrollerContent", Add<GridLayoutGroup>("Scroller", t));
        GameObject selected = Object("SelectedCard", t);
        Label("Hint", selected.transform, "PICK A HAND CARD TO SWAP");
        // The selected card is not clickable, and its panel starts hidden until a card is picked.
        // Cancel closes it through the deck screen.
        Set(deck, "selectedUnitDisplay", Card("Selected", selected.transform, false));
        Button("Cancel", selected.transform, deck.CloseCardSelectUI);
        selected.SetActive(false);
        Set(deck, "selectedStateUI", selected);
        Set(deck, "UnitCardPrefab", cardPrefab);
        Set(deck, "cardInfoDisplay", cardInfo);
        Set(deck, "commanderInfoDisplay", commanderInfo);
        Set(deck, "selectCommanderPopup", commanderChoice);
        return deck;
    }

    private static StoreScreenHandler Store(StoreScreenHandler store) {
        Transform t = store.transform;
        Set(store, "loadingOverlay", Label("StoreLoading", t, "LOADING...").gameObject);
        Set(store, "cardStoreContent", Object("StoreCards", t).transform);
        Set(store, "chestStoreContent", Object("StoreCrates", t).transform);

        // The store tile is built parentless like the other row prefabs. Its Button sits on the
        // tile itself, so the whole tile buys.
        GameObject tile = UI("StoreCard", null);
        StoreCardHandler handler = tile.AddComponent<StoreCardHandler>();
        Button buy = tile.AddComponent<Button>();
        buy.onClick.AddListener(handler.OnClick);
        Set(handler, "button", buy);
        Set(handler, "iconHolder", Add<Image>("Icon", tile.transform));
        GameObject cost = Object("CostDisplay", tile.transform);
        Set(handler, "costDisplay", cost);
        Set(handler, "costTF", Label("Cost", cost.transform));
        Set(handler, "upgradeDisplay", Upgrade(tile.transform));
        Set(handler, "priceTF", Label("Price", tile.transform));
        EngineLoop.MakePrefab(tile);
        Set(store, "UnitCardPrefab", handler);
        return store;
    }

    private static ClanScreenHandler Clan(ClanScreenHandler clan) {
        GameObject locked = Object("LockedDisplay", clan.transform);
        // The clan screen has only the locked panel and its message.
        Label("Locked", locked.transform, "CLANS UNLOCK AT PLAYER LEVEL 3");
        Set(clan, "lockedDisplay", locked);
        return clan;
    }

    private static CardInfoPopupHandler CardInfo(Transform root, CardUpgradePopupHandler upgradePopup) {
        CardInfoPopupHandler info = Add<CardInfoPopupHandler>("CardInfo", root);
        Transform t = info.transform;
        Set(info, "unitIconHolder", Card("InfoCard", t, false));
        Set(info, "unitNameTF", Label("UnitName", t));
        Set(info, "unitDescriptionTF", Label("UnitDesc", t));
        CoreStatsDisplayHandler core = Add<CoreStatsDisplayHandler>("CoreStats", t);
        Set(core, "healthStat", Stat("Health", core.transform));
        Set(core, "deployTimeStat", Stat("DeployTime", core.transform));
        Set(core, "lifeTimeStat", Stat("LifeTime", core.transform));
        Set(core, "speedStat", Stat("Speed", core.transform));
        Set(info, "coreUnitStatDisplayHandler", core);
        // Two weapon elements, Weapon1 and Weapon2, each with its own full set of stats.
        WeaponDisplayElement[] weapons = new WeaponDisplayElement[2];
        for (int i = 0; i < weapons.Length; i++) {
            weapons[i] = Add<WeaponDisplayElement>("Weapon" + (i + 1), t);
            Transform w = weapons[i].transform;
            Set(weapons[i], "weaponNameTF", Label("WeaponName", w));
            WeaponTargetDisplayHandler targets = Add<WeaponTargetDisplayHandler>("Targets", w);
            Image[] icons = new Image[3];
            // Three target icons per weapon, one for each targeting kind. Each is labelled so the
            // view names the kind being shown.
            string[] kinds = { "GROUND", "AIR", "GROUND AND AIR" };
            for (int k = 0; k < icons.Length; k++) {
                icons[k] = Add<Image>("TargetIcon", targets.transform);
                Label("Targets", icons[k].transform, kinds[k]);
            }
            Set(targets, "targetIcons", icons);
            Set(weapons[i], "targetDisplayIcon", targets);
            Set(weapons[i], "rangeStat", Stat("Range", w));
            Set(weapons[i], "fireRateStat", Stat("FireRate", w));
            Set(weapons[i], "damageStat", Stat("Damage", w));
            Set(weapons[i], "towerDamageStat", Stat("TowerDamage", w));
            Set(weapons[i], "areaDamageRadiusStat", Stat("AreaRadius", w));
        }
        Set(info, "weaponDisplayElements", weapons);
        GameObject costs = Object("UpgradeCost", t);
        Set(info, "upgradeInfoDisplay", costs);
        Set(info, "upgradeCardCostTF", Label("UpgradeCards", costs.transform));
        Set(info, "upgradeSCCostTF", Label("UpgradeCoins", costs.transform));
        // The upgrade cost starts hidden.
        costs.SetActive(false);
        // Select, Upgrade and CloseInfo all go to OnButtonPressed, told apart only by the string
        // each passes.
        Set(info, "selectionButton", Button("Select", t, () => info.OnButtonPressed("select")));
        Set(info, "upgradeButton", Button("Upgrade", t, () => info.OnButtonPressed("upgrade")));
        Button("CloseInfo", t, () => info.OnButtonPressed("close"));
        Set(info, "upgradePopup", upgradePopup);
        return info;
    }

    private static CardUpgradePopupHandler UpgradePopup(Transform root) {
        CardUpgradePopupHandler popup = Add<CardUpgradePopupHandler>("UpgradePopup", root);
        Transform t = popup.transform;
        Set(popup, "unitCard", Card("UpgradedCard", t, false));
        Set(popup, "unitName", Label("UpgradedUnit", t));
        UpgradePopupLevelDisplay level = Add<UpgradePopupLevelDisplay>("LevelUp", t);
        Set(level, "levelTF", Label("CardLevel", level.transform));
        Set(level, "cardsNeededFillBar", Add<Image>("CardsBar", level.transform));
        Set(level, "cardsNeededTF", Label("CardsUsed", level.transform));
        Set(popup, "levelDisplay", level);
        // Each string serves both as the object's name and as the popup's field to fill, so a name
        // here must match that field.
        foreach (string stat in new[] { "healthStat", "deployStat", "lifetimeStat", "speedStat" }) {
            Set(popup, stat, StatChange(stat, t));
        }
        // The WEAPON header sits between the core stats and the weapon stats.
        Set(popup, "weaponStatHeader", Label("WeaponStats", t, "WEAPON").gameObject);
        foreach (string stat in new[] { "rangeStat", "rateStat", "damageStat", "towerDamageStat", "damageRadiusStat" }) {
            Set(popup, stat, StatChange(stat, t));
        }
        Button("CloseUpgrade", t, popup.Close);
        return popup;
    }

    private static CommanderInfoPopupHandler CommanderInfo(Transform root, CardInfoPopupHandler cardInfo) {
        CommanderInfoPopupHandler popup = Add<CommanderInfoPopupHandler>("CommanderInfo", root);
        Transform t = popup.transform;
        Set(popup, "commanderDisplay", Card("CommanderCard", t, false));
        // Only the hero card is clickable here. The commander card is shown but takes no clicks.
        Set(popup, "heroUnitDisplay", Card("HeroCard", t, true));
        Set(popup, "commanderNameTF", Label("CommanderTitle", t));
        Set(popup, "commanderDescTF", Label("CommanderDesc", t));
        Set(popup, "commanderAbilityDescTF", Label("Ability", t));
        Set(popup, "cardInfoDisplay", cardInfo);
        Button("SelectCommander", t, () => popup.OnButtonPressed("select"));
        Button("CloseCommander", t, () => popup.OnButtonPressed("close"));
        return popup;
    }

    /// <summary>
    /// The loot reveal. Each box's drop-in animation (its animator's default state, played when the box is shown) ends
    /// with the animation event that opens it: ShowCoins; the rest of the reveal runs on the display's own timers.
    /// </summary>
    private static LuckyBoxLootDisplayHandler LootDisplay(Transform root) {
        LuckyBoxLootDisplayHandler loot = Add<LuckyBoxLootDisplayHandler>("LootDisplay", root);
        Transform t = loot.transform;
        // One object per box kind, all created inactive, so only the box the display turns on is
        // seen and animated.
        GameObject[] boxes = new GameObject[boxKinds.Length];
        for (int i = 0; i < boxes.Length; i++) {
            boxes[i] = Object(boxKinds[i], t);
            // Each box's animator carries an AnimationEnd whose Event is the display's ShowCoins.
            // Leaving the drop-in state opens the box.
            boxes[i].AddComponent<Animator>().AttachBehaviour(null, new AnimationEnd { Event = loot.ShowCoins });
            boxes[i].SetActive(false);
        }
        Set(loot, "luckyBoxPrefabs", boxes);
        Set(loot, "cardAnimator", Add<Animator>("CardAnimator", t));
        // The card front material is created blank.
        Set(loot, "CardFrontMaterial", new Material());
        Set(loot, "normalCardSound", Add<AudioSource>("NormalCardSound", t));
        Set(loot, "rareCardSound", Add<AudioSource>("RareCardSound", t));
        GameObject overlay = Object("LootOverlay", t);
        Set(loot, "UIOverlay", overlay);
        Set(loot, "boxNameTF", Label("BoxName", overlay.transform));
        Set(loot, "bonusTF", Label("Bonus", overlay.transform));
        GameObject item = Object("Item", overlay.transform);
        Set(loot, "UIItemField", item);
        Set(loot, "nameTF", Label("ItemName", item.transform));
        Set(loot, "amountTF", Label("ItemAmount", item.transform));
        Set(loot, "upgradeData", Upgrade(item.transform));
        // Skip goes to the display's own click handler.
        Button("Skip", overlay.transform, loot.OnClick);
        // The whole loot display starts hidden, like the popups.
        loot.gameObject.SetActive(false);
        return loot;
    }

    /// <summary>A card tile: icon, cost badge, cooldown overlay, rarity animator and upgrade progress; a button if clickable.</summary>
    private static CardHandler Card(string name, Transform parent, bool clickable) {
        GameObject card = UI(name, parent);
        CardHandler handler = card.AddComponent<CardHandler>();
        Set(handler, "iconHolder", Add<Image>("Icon", card.transform));
        GameObject cost = Object("CostDisplay", card.transform);
        Set(handler, "costDisplay", cost);
        Set(handler, "costTF", Label("Cost", cost.transform));
        Set(handler, "cooldownOverlay", Add<Image>("Cooldown", card.transform));
        Set(handler, "selectAnimator", card.AddComponent<Animator>());
        Set(handler, "upgradeDisplay", Upgrade(card.transform));
        if (clickable) {
            // Clickable cards get a Button, so GameHost.Click finds them by object name or by
            // their picture's name, and the click reaches the card's handler.
            card.AddComponent<Button>().onClick.AddListener(handler.OnClick);
        }
        return handler;
    }

    /// <summary>
    /// The level, the cards held and the fill graphic make up the progress display. "Ready" is the
    /// icon for a card that can be upgraded.
    /// </summary>
    private static CardUpgradeDisplay Upgrade(Transform parent) {
        CardUpgradeDisplay upgrade = Add<CardUpgradeDisplay>("Upgrade", parent);
        Set(upgrade, "levelTF", Label("Level", upgrade.transform));
        Set(upgrade, "upgradeTF", Label("Cards", upgrade.transform));
        Set(upgrade, "fillbarGraphic", Add<Image>("Fill", upgrade.transform));
        Set(upgrade, "upgradeIcon", Add<Image>("Ready", upgrade.transform));
        return upgrade;
    }

    private static StatHandler Counter(string name, Transform parent) {
        Text text = Label(name, parent);
        // The counter sits on the same object as its Text and writes its value there.
        StatHandler counter = text.gameObject.AddComponent<StatHandler>();
        Set(counter, "textField", text);
        return counter;
    }

    /// <summary>
    /// A stat display sits on its own Text label, the same way a counter does.
    /// </summary>
    private static StatDisplayElement Stat(string name, Transform parent) {
        Text text = Label(name, parent);
        StatDisplayElement stat = text.gameObject.AddComponent<StatDisplayElement>();
        Set(stat, "valueTF", text);
        return stat;
    }

    /// <summary>
    /// Each stat change has a label, the main value and the gain, all under an object named by its
    /// field.
    /// </summary>
    private static UpgradePopupStatDisplay StatChange(string name, Transform parent) {
        UpgradePopupStatDisplay stat = Add<UpgradePopupStatDisplay>(name, parent);
        Set(stat, "labelTF", Label("Stat", stat.transform));
        Set(stat, "MainValueTF", Label("Value", stat.transform));
        Set(stat, "differenceTF", Label("Gain", stat.transform));
        return stat;
    }

    private static GameObject UI(string name, Transform parent) {
        GameObject ui = Object(name, parent);
        // The RectTransform makes the object count as UI for GameHost.OnScreen, both for the
        // object itself and for everything placed under it.
        ui.AddComponent<RectTransform>();
        return ui;
    }

    /// <summary>An animation event at the end of a state: called as the animator leaves it.</summary>
    private class AnimationEnd : StateMachineBehaviour {
        /// <summary>
        /// Set per instance at creation. In this scene it is the loot display's ShowCoins.
        /// </summary>
        public System.Action Event;

        /// <summary>
        /// Calls Event each time the animator leaves the state it is attached to, once per exit.
        /// </summary>
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            Event();
        }
    }
}
