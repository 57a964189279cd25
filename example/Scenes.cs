/*
 * Builds the Startup and Main scenes and the PrizeView prefab in code, for the engine to load by
 * name. Register hands each builder to the engine, and Program.Start calls it before loading
 * Startup. Objects come from Child, Add and Window, and every new component passes through Fill,
 * which gives its still empty engine-part fields blank children. Later steps hang templates, rows
 * and stars on those generated children, so a container is only usable after Fill has run on its
 * owner. The builders also set the cross references, such as windows to their MainMenu and pets to
 * the shared VFXController.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's scenes and prefab, built in code: each builder makes the objects and sets the
/// fields that the scene holds. Engine parts that a field asks for are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Fill compares a field's type, or an array's element type, against this list, so a
    /// ParticleSystem[] field matches through ParticleSystem; Transform and GameObject are taken
    /// from the new child rather than added to it.
    /// </summary>
    static readonly Type[] k_parts = { typeof(Text), typeof(Image), typeof(Button), typeof(Animator), typeof(MeshRenderer), typeof(ParticleSystem), typeof(Transform), typeof(GameObject) };

    /// <summary>
    /// Only records the builders; nothing is built until the engine loads a scene or asks for the
    /// prefab path, so this must run before the first LoadScene.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Startup", BuildStartup);
        Engine.RegisterScene("Main", BuildMain);
        Engine.RegisterPrefab("Prefabs/UI/PrizeView", BuildPrizeView);
    }

    /// <summary>
    /// Stax with its AudioManager (Stax keeps its object across scenes) and the loading screen.
    /// </summary>
    public static void BuildStartup()
    {
        GameObject core = new GameObject("Stax");
        Stax stax = core.AddComponent<Stax>();
        // The audio manager shares the Stax object, so it is kept wherever that object is kept;
        // GameController reaches it through Stax.Get().
        stax.m_audioManager = core.AddComponent<AudioManager>();
        // bootstrap sits at the root with no parent, and its mainGame points at the Stax built
        // just above.
        Add<bootstrap>(null, "bootstrap").mainGame = stax;
    }

    public static void BuildMain()
    {
        GameCanvas canvas = Add<GameCanvas>(null, "GameCanvas");
        GameController game = Add<GameController>(null, "GameController");
        BuildWorld(game);
        game.m_MainMenu = BuildMenus(canvas, game);
        game.m_gameMenu = Window<GameMenuUI>(canvas, "GameMenuUI");
        game.m_gameMenu.m_gameController = game;

        // m_HUD is a GameObject field, so Fill has already made it a blank child named m_HUD under
        // GameController; here it is moved under the canvas, and the HUD's parts are built inside
        // it.
        GameObject hud = game.m_HUD;
        hud.transform.SetParent(canvas.transform);
        game.m_powerupView = Add<PowerupView>(hud, "PowerupView");
        game.m_powerupView.m_gameController = game;
        game.m_earnings = Add<EarningsController>(hud, "EarningsController");
        game.m_hearts = Add<UIHeartContainer>(hud, "UIHeartContainer");
        // The heart template is a child of the heart container itself.
        game.m_hearts.m_HeartTemplate = Add<UIHeart>(game.m_hearts.gameObject, "UIHeart");
    }

    public static GameObject BuildPrizeView()
    {
        PrizeView view = Add<PrizeView>(null, "PrizeView");
        // content is a GameObject field that Fill has made into a blank child when it was empty,
        // so the item template ends up under it.
        view.itemTemplate = Add<PrizeViewItem>(view.content, "PrizeViewItem");
        return view.gameObject;
    }

    /// <summary>
    /// As the brief's round geometry: the floor's top at y = 0, the character on it, and a block
    /// whose box sits 10 in front of its pivot, so the block's turn swings the box under the
    /// character.
    /// </summary>
    static void BuildWorld(GameController game)
    {
        Character character = Add<Character>(game.gameObject, "Character");
        // The character's box is 0.5 high with its centre at the pivot, so at y = 0.25 its bottom
        // is 0.25 − 0.25 = 0, resting on the floor's top.
        character.DefaultSpawnPosition = new Vector3(0, 0.25f, 0);
        character.transform.localPosition = character.DefaultSpawnPosition;
        character.rigidBody = character.gameObject.AddComponent<Rigidbody>();
        character.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        character.m_characterView = Pet(character.gameObject);
        game.m_character = character;

        VFXController vfx = game.m_vfxController = Add<VFXController>(game.gameObject, "VFXController");
        // TemplateObjectRoot is a Transform that Fill filled; switching it off makes every effect
        // template below it inactive in the hierarchy, so Program.Find and Program.Screen skip
        // them.
        GameObject templates = vfx.TemplateObjectRoot.gameObject;
        templates.SetActive(false);
        vfx.JumpPuffTemplate = Template(templates, "JumpPuff");
        vfx.LandPuffTemplate = Template(templates, "LandPuff");
        vfx.HeartExplosionTemplate = Template(templates, "HeartExplosion");
        vfx.FoodExplosionTemplate = Template(templates, "FoodExplosion");
        vfx.CandyExplosionTemplate = Template(templates, "CandyExplosion");

        // This block is only a template: GameController.Awake hands it to the block pool and
        // deactivates it.
        StackBlock block = game.m_blockTemplate = Add<StackBlock>(Child(game.gameObject, "Blocks"), "StackBlock");
        block.StackBlockVisual = Fill(block.gameObject.AddComponent<StackBlockVisual>());
        BoxCollider box = Child(block.gameObject, "Box").AddComponent<BoxCollider>();
        // With a height of 1 and a centre 0.5 above the pivot, the box spans 0 to 1 in local y,
        // which matches the block height of 1 that GameController stacks by; its 10 back in local
        // z is what the block's turn about Y swings around.
        box.transform.localPosition = new Vector3(0, 0.5f, -10);
        box.size = new Vector3(2, 1, 2);

        BoxCollider floor = Child(Child(game.gameObject, "Floor"), "Box").AddComponent<BoxCollider>();
        // A centre at −0.5 and a height of 1 put the floor's top at y = 0 and its bottom at −1; in
        // x and z it spans −10 to 10.
        floor.center = new Vector3(0, -0.5f, 0);
        floor.size = new Vector3(20, 1, 20);
    }

    /// <summary>
    /// Each container passed to Add, such as Container, m_resultsContainer or m_ChallengeContainer,
    /// is a GameObject field that Fill filled when its window was made.
    /// </summary>
    static MainMenu BuildMenus(GameCanvas canvas, GameController game)
    {
        MainMenu menu = Add<MainMenu>(canvas.gameObject, "MainMenu");
        menu.m_wallet = Add<WalletUI>(menu.gameObject, "WalletUI");

        PlayUI play = menu.m_PlayScreen = Window<PlayUI>(menu, "PlayUI");
        // The button's parent here is PlayUI, not the MainMenu, so if it is a MainMenuWindow,
        // Window leaves its m_MainMenu null.
        play.m_Facebook = Window<FacebookConnectButton>(play, "FacebookConnectButton");
        play.m_LBBannerUI = Window<WindowUI>(play, "LBBanner");
        play.m_LBBanner = Add<LeaderboardItem>(play.m_LBBannerUI.gameObject, "LeaderboardItem");
        play.m_LBBannerUI.m_ChildWindows.Add(Window<ProfileImage>(play.m_LBBannerUI, "ProfileImage"));

        menu.m_startScreen = Window<StartScreenUI>(menu, "StartScreenUI");
        menu.m_startScreen.m_GameController = game;

        LeaderboardsUI leaderboards = menu.m_Leaderboards = Window<LeaderboardsUI>(menu, "LeaderboardsUI");
        leaderboards.m_lbItemTemplate = Add<LeaderboardItem>(leaderboards.m_resultsContainer, "LeaderboardItem");
        leaderboards.m_ChildWindows.Add(Window<FacebookPopup>(leaderboards, "FacebookPopup"));

        PetsUI pets = menu.m_Pets = Window<PetsUI>(menu, "PetsUI");
        PetUIItem petItem = pets.petUIItemTemplate = Add<PetUIItem>(pets.Container, "PetUIItem");
        petItem.m_CharacterView = Pet(petItem.PetContainer);
        // The item and its view share one CharacterGenerator, the one Pet put on the view's
        // object.
        petItem.m_CharacterGenerator = petItem.m_CharacterView.CharacterGenerator;
        petItem.m_VFXController = game.m_vfxController;

        ChallengesUI challenges = menu.m_Challenges = Window<ChallengesUI>(menu, "ChallengesUI");
        challenges.m_gameController = game;
        challenges.m_ChallengeItemTemplate = Add<ChallengeItem>(challenges.m_ChallengeContainer, "ChallengeItem");
        // The template's m_Stars list starts empty, so it ends with Star0 to Star2; with 2 stars,
        // ChallengeItem.Refresh shows Star0 and Star1 and hides Star2.
        Stars(challenges.m_ChallengeItemTemplate, challenges.m_ChallengeItemTemplate.m_Stars);
        menu.m_ChallengeDetails = Window<ChallengeDetails>(menu, "ChallengeDetails");
        Stars(menu.m_ChallengeDetails, menu.m_ChallengeDetails.m_Stars);

        PetDetails petDetails = menu.m_PetDetails = Window<PetDetails>(menu, "PetDetails");
        petDetails.m_gameController = game;
        petDetails.m_CharacterView = Pet(petDetails.PetContainer);
        petDetails.m_CharacterGenerator = petDetails.m_CharacterView.CharacterGenerator;
        petDetails.m_VFXController = game.m_vfxController;

        menu.m_Settings = Window<SettingsUI>(menu, "SettingsUI");
        menu.m_IAPStore = Window<IAPStoreUI>(menu, "IAPStoreUI");
        menu.m_IAPStore.storeItemTemplate = Add<IAPStoreItem>(menu.m_IAPStore.m_resultsContainer, "IAPStoreItem");
        return menu;
    }

    /// <summary>
    /// A pet's look: the view with its generator.
    /// </summary>
    static CharacterView Pet(GameObject parent)
    {
        CharacterView view = Add<CharacterView>(parent, "Pet");
        view.CharacterGenerator = view.gameObject.AddComponent<CharacterGenerator>();
        return view;
    }

    static Effect Template(GameObject parent, string name)
    {
        Effect effect = Add<Effect>(parent, name);
        effect.IsTemplate = true;
        return effect;
    }

    static void Stars(Component owner, List<GameObject> stars)
    {
        // Appends to the list without clearing it, so a second call on the same list would leave
        // six stars.
        for (int i = 0; i < 3; i++)
        {
            stars.Add(Child(owner.gameObject, "Star" + i));
        }
    }

    /// <summary>
    /// A window starts inactive, as in the scene: its first Show places and opens it.
    /// </summary>
    static T Window<T>(Component parent, string name) where T : WindowUI
    {
        // The object is switched off before the component is added, so the window is inactive from
        // the start.
        GameObject go = Child(parent.gameObject, name);
        go.SetActive(false);
        T window = Fill(go.AddComponent<T>());
        if (window is MainMenuWindow menuWindow)
        {
            // This is null unless the window's parent really is the MainMenu.
            menuWindow.m_MainMenu = parent as MainMenu;
        }
        return window;
    }

    static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Fill(Child(parent, name).AddComponent<T>());
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // Passing false keeps the child's local position at zero, so it sits on its parent;
            // the HUD move in BuildMain uses the default instead, which keeps the world position.
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    /// <summary>
    /// Gives each still empty public field of an engine part type (Text, Image, Button, Animator,
    /// MeshRenderer, ParticleSystem[], Transform, GameObject) a blank child named after the field.
    /// </summary>
    static T Fill<T>(T component) where T : Component
    {
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            // Only public instance fields are considered, and a field that is already set, whether
            // by its initializer or by an earlier builder step, keeps its value.
            if (Array.IndexOf(k_parts, type) < 0 || field.GetValue(component) != null)
            {
                continue;
            }
            GameObject part = Child(component.gameObject, field.Name);
            // A GameObject field gets the child itself, a Transform field gets the child's
            // transform, and any other listed type is added to the child through the generic
            // AddComponent.
            object value = type == typeof(GameObject) ? part : type == typeof(Transform) ? part.transform
                : typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(part, null);
            if (field.FieldType.IsArray)
            {
                // An array field gets a one-element array, so a ParticleSystem[] field holds just
                // the child's ParticleSystem.
                Array array = Array.CreateInstance(type, 1);
                array.SetValue(value, 0);
                value = array;
            }
            field.SetValue(component, value);
        }
        return component;
    }
}
