/*
 * Runs xUnit tests that drive the game's scripts by hand, calling Awake, Start, Update and mouse
 * handlers in the order the engine would, then reading back textures, positions, loaded level
 * names and the static progress flags on Inventory. Each test builds its objects through Make so
 * that Dispose can destroy them afterwards, and the constructor resets frame time and level name
 * before starting a fresh Inventory. Helpers fold common steps into one call: Click fires an
 * Inventory_Klikked by method name, LoadedBy reports the level a call loads, Frames runs updates
 * over simulated time, and Played counts sounds in captured standard output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The scripts keep the game's progress in statics, and the stand-in keeps one scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the engine's part. Each test starts with a new Inventory, whose Start clears the progress
/// flags, and ends by taking the objects it made out of the scene.
/// </summary>
public class ScriptTests : IDisposable
{
    /// <summary>
    /// Every object a test creates goes in here through Make, so Dispose can remove it from the
    /// scene.
    /// </summary>
    private readonly List<GameObject> made = new List<GameObject>();
    /// <summary>
    /// Standard output is captured here; Played searches it for lines beginning with "PlayOneShot".
    /// </summary>
    private readonly StringWriter console = new StringWriter();
    /// <summary>
    /// Error output is captured so a test can check that a bad method name was reported.
    /// </summary>
    private readonly StringWriter errors = new StringWriter();
    private readonly Inventory inventory;

    public ScriptTests()
    {
        // The output must be redirected before any script runs, or the sounds and errors it writes
        // would be lost to the assertions.
        Console.SetOut(console);
        Console.SetError(errors);
        // At 1/60 s per frame, Frames(0.5f, ...) runs about 30 updates.
        Time.deltaTime = 1f / 60f;
        // A null level name means "nothing loaded yet", which several tests assert directly.
        Application.loadedLevelName = null;
        // The "Inventory" tag is set here so that scripts looking up the inventory by tag can find
        // it.
        inventory = Make("Inventory", "Inventory").AddComponent<Inventory>();
        // Awake runs before Start, the order in which the engine calls them.
        inventory.Awake();
        inventory.Start();
    }

    public void Dispose()
    {
        // Only objects made through Make are destroyed, so every test builds its scene through it.
        made.ForEach(Object.Destroy);
    }

    /// <summary>
    /// The tag defaults to null, so objects that nothing looks up by tag skip it.
    /// </summary>
    private GameObject Make(string name, string tag = null)
    {
        GameObject obj = new GameObject(name);
        obj.tag = tag;
        made.Add(obj);
        return obj;
    }

    private static Texture2D[] Images(params string[] names)
    {
        // Only the names matter; the tests identify which image is shown by reading texture.name.
        return names.Select(name => new Texture2D { name = name }).ToArray();
    }

    private static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    private int Played(string clip)
    {
        // The trailing space keeps the match exact: counting "creak" does not count a line for a
        // clip named "creaky".
        return console.ToString().Split(Environment.NewLine).Count(line => line.StartsWith("PlayOneShot " + clip + " "));
    }

    private static string LoadedBy(Action click)
    {
        // Clearing the name first means a null result proves this click loaded nothing, even if an
        // earlier call had loaded a level.
        Application.loadedLevelName = null;
        click();
        return Application.loadedLevelName;
    }

    private static void Frames(float seconds, params Action[] updates)
    {
        // Time is summed in float steps of Time.deltaTime, so the frame count for a span can be
        // one more or less than the exact quotient.
        for (float time = 0; time < seconds; time += Time.deltaTime)
        {
            // Within each frame the updates run in the order given, for example the picture before
            // the inventory.
            foreach (Action update in updates)
            {
                update();
            }
        }
    }

    private static void AssertAt(float x, float y, float z, Transform transform)
    {
        // Positions are compared to four decimal places, which absorbs float rounding in per-frame
        // steps such as 0.006.
        Assert.Equal(x, transform.position.x, 4);
        Assert.Equal(y, transform.position.y, 4);
        Assert.Equal(z, transform.position.z, 4);
    }

    private void Click(string functionToRun)
    {
        // Each call makes a new object, so the clicks in one test do not share an
        // Inventory_Klikked.
        Inventory_Klikked click = Make("Click").AddComponent<Inventory_Klikked>();
        // The method name is set before Start, the same order the example start uses.
        click.functionToRun = functionToRun;
        click.Start();
        click.OnMouseDown();
    }

    // Opening chat

    [Fact]
    public void ChatShowsThreeImagesThenTheThirdClickLoadsTheHallway()
    {
        GameObject obj = Make("Chat");
        StartChat chat = obj.AddComponent<StartChat>();
        chat.imageAdminGUI = obj.AddComponent<GUITexture>();
        chat.imageOptions = Images("hello", "who", "come");
        chat.Start();
        List<string> shown = new List<string>();
        for (int click = 0; click < 3; click++)
        {
            // Update runs before the image is read, so each recorded name is the one shown before
            // that round's click.
            chat.Update();
            shown.Add(chat.imageAdminGUI.texture.name);
            chat.OnMouseDown();
        }
        // The third click alone loads no level; the Update that follows it loads the hallway.
        Assert.Null(Application.loadedLevelName);
        chat.Update();
        Assert.Equal(new[] { "hello", "who", "come" }, shown);
        Assert.Equal("Halway", Application.loadedLevelName);
    }

    // Doors and portals

    [Fact]
    public void KitchenDoorAndPortalLoadTheirLevel()
    {
        KitchenDoor kitchen = Make("Kitchen door").AddComponent<KitchenDoor>();
        kitchen.levelToLoad = "Kitchen";
        PortalPressed portal = Make("Portal").AddComponent<PortalPressed>();
        portal.levelToLoad = "Attic";
        // Each door loads exactly the levelToLoad set on it.
        Assert.Equal("Kitchen", LoadedBy(kitchen.OnMouseDown));
        Assert.Equal("Attic", LoadedBy(portal.OnMouseDown));
    }

    [Fact]
    public void GardenDoorsOpenOnlyOnceTheirItemIsTaken()
    {
        GardenDoor garden = Make("Garden door").AddComponent<GardenDoor>();
        garden.levelToLoad = "Garden";
        VinesDoor vines = Make("Vines").AddComponent<VinesDoor>();
        vines.levelToLoad = "Shed";
        OpenDoorGardenTool toolDoor = Make("Tool door").AddComponent<OpenDoorGardenTool>();
        // With no progress flags set, the garden door loads nothing.
        Assert.Null(LoadedBy(garden.OnMouseDown));

        Inventory.vaseOpened = true;
        Assert.Equal("Garden", LoadedBy(garden.OnMouseDown));
        Assert.Null(LoadedBy(vines.OnMouseDown));
        // vaseOpened opens only the garden door; the vines and the tool door also need GardenTool.
        Assert.Null(LoadedBy(toolDoor.OnMouseDown));

        Inventory.GardenTool = true;
        Assert.Equal("Shed", LoadedBy(vines.OnMouseDown));
        // The tool door is never given a levelToLoad, yet it loads "Garden".
        Assert.Equal("Garden", LoadedBy(toolDoor.OnMouseDown));
    }

    [Fact]
    public void PuzzlePortalsFollowTheirPoints()
    {
        DollsPressed dolls = Make("Dolls").AddComponent<DollsPressed>();
        dolls.levelToLoad = "Puzzle_Dolls";
        PicturePortalPressed picture = Make("Picture").AddComponent<PicturePortalPressed>();
        Inventory.DollPuzzlePoint = 4;
        Inventory.PicturePuzzlePoint = 9;
        Assert.Equal("Puzzle_Dolls", LoadedBy(dolls.OnMouseDown));
        // The picture portal has no levelToLoad either: 9 points give "Puzzle_Girl_Picture" and 10
        // give the "_Done" level.
        Assert.Equal("Puzzle_Girl_Picture", LoadedBy(picture.OnMouseDown));

        Inventory.DollPuzzlePoint = 5;
        Inventory.PicturePuzzlePoint = 10;
        // At 4 doll points the dolls portal still loads; at 5 it loads nothing.
        Assert.Null(LoadedBy(dolls.OnMouseDown));
        Assert.Equal("Puzzle_Girl_Picture_Done", LoadedBy(picture.OnMouseDown));
    }

    // Inventory clicks

    [Fact]
    public void InventoryClicksOpenTheFurnitureWhichPlaysItsSoundOnce()
    {
        GameObject cupboardObject = Make("Cupboard");
        cupboardObject.AddComponent<AudioSource>();
        Cubbord cupboard = cupboardObject.AddComponent<Cubbord>();
        cupboard.imageAdminGUI = cupboardObject.AddComponent<GUITexture>();
        cupboard.imageOptions = Images("cupboard open", "cupboard shut");
        cupboard.moveItem = Clip("creak");
        GameObject vaseObject = Make("Vase");
        vaseObject.AddComponent<AudioSource>();
        Vase vase = vaseObject.AddComponent<Vase>();
        vase.imageAdminGUI = vaseObject.AddComponent<GUITexture>();
        vase.imageOptions = Images("vase broken", "vase whole");
        vase.openDoor = Clip("crash");
        GameObject ovenObject = Make("Oven");
        Oven oven = ovenObject.AddComponent<Oven>();
        oven.imageAdminGUI = ovenObject.AddComponent<GUITexture>();
        oven.imageOptions = Images("oven open", "oven shut");
        // The oven gets no AudioSource and no Start call; the asserts check only its image.
        cupboard.Start();
        vase.Start();
        Click("cubbordOpen");
        Click("VaseKnust");
        Click("openOven");
        // This click names no furniture; it raises PicturePuzzlePoint from 0 to 1.
        Click("GirlPuzzlePoints");
        // About 30 frames of updates, yet each sound must be counted only once below.
        Frames(0.5f, cupboard.Update, vase.Update, oven.Update);
        Assert.Equal("cupboard open", cupboard.imageAdminGUI.texture.name);
        Assert.Equal("vase broken", vase.imageAdminGUI.texture.name);
        Assert.Equal("oven open", oven.imageAdminGUI.texture.name);
        Assert.Equal(1, Played("creak"));
        Assert.Equal(1, Played("crash"));
        Assert.Equal(1, Inventory.PicturePuzzlePoint);
    }

    [Fact]
    public void AClickNamingNoMethodLogsAnErrorAndChangesNothing()
    {
        // No script has a method by this name, so the click must report it on error output and
        // leave every flag unchanged.
        Click("openAttic");
        Assert.Contains("openAttic", errors.ToString());
        Assert.False(Inventory.cubbordOpened || Inventory.vaseOpened || Inventory.ovenOpened);
        Assert.Equal(0, Inventory.PicturePuzzlePoint);
    }

    // Items

    [Fact]
    public void TakingTheKeyOpensTheVaseAndDriftsTheKeyToItsPlace()
    {
        GameObject obj = Make("Key");
        obj.AddComponent<AudioSource>();
        Key key = obj.AddComponent<Key>();
        key.takeKey = Clip("jingle");
        key.moveX = 0.3f;
        key.moveY = -0.2f;
        key.Awake();
        key.Start();
        key.OnMouseDown();
        // The second click must not play the jingle again; Played still counts 1.
        key.OnMouseDown();
        Assert.True(Inventory.vaseOpened);
        Assert.Equal(1, Played("jingle"));

        key.Update();
        // One Update with moveX 0.3 and moveY -0.2 leaves the key at (0.006, -0.006) with z at 3.
        AssertAt(0.006f, -0.006f, 3, key.transform);
    }

    [Fact]
    public void TakingTheGardenToolSetsItsFlagAndPlaysOnce()
    {
        GameObject obj = Make("Garden tool");
        obj.AddComponent<AudioSource>();
        GardenTool tool = obj.AddComponent<GardenTool>();
        tool.moveItem = Clip("clank");
        tool.Awake();
        tool.Start();
        tool.OnMouseDown();
        // A repeated click still gives one "clank".
        tool.OnMouseDown();
        Assert.True(Inventory.GardenTool);
        Assert.Equal(1, Played("clank"));
    }

    [Fact]
    public void ItemsStartedAfterTheyWereTakenDestroyThemselves()
    {
        Key key = Make("Key", "Key").AddComponent<Key>();
        GardenTool tool = Make("Garden tool", "GardenTool").AddComponent<GardenTool>();
        // These tags are set so FindGameObjectWithTag can show whether Start removed the object.
        key.Start();
        tool.Start();
        Assert.NotNull(GameObject.FindGameObjectWithTag("Key"));
        Assert.NotNull(GameObject.FindGameObjectWithTag("GardenTool"));

        Inventory.vaseOpened = true;
        Inventory.GardenTool = true;
        // Once their flags are set, Start removes each item, so neither tag is found afterwards.
        key.Start();
        tool.Start();
        Assert.Null(GameObject.FindGameObjectWithTag("Key"));
        Assert.Null(GameObject.FindGameObjectWithTag("GardenTool"));
    }

    [Fact]
    public void MoveObjectDriftsWithItsSound()
    {
        GameObject obj = Make("Teddy");
        obj.AddComponent<AudioSource>();
        MoveObject teddy = obj.AddComponent<MoveObject>();
        teddy.moveItem = Clip("shuffle");
        teddy.moveX = -0.1f;
        teddy.moveY = 0.1f;
        teddy.Start();
        teddy.Update();
        // Before any click, an Update leaves the teddy at the origin.
        AssertAt(0, 0, 0, teddy.transform);

        teddy.OnMouseDown();
        teddy.Update();
        Assert.Equal(1, Played("shuffle"));
        // One Update after the click moves the teddy by the signs of moveX and moveY, -0.006 and
        // +0.006, and plays the shuffle once.
        AssertAt(-0.006f, 0.006f, 0, teddy.transform);
    }

    // Scene loads

    [Fact]
    public void OnlyTheInventoryAndTheItemsSurviveALoad()
    {
        // Awake is called for the menu and both items; the door's component is never awoken.
        Make("Menu", "Menu").AddComponent<Inv_Meny>().Awake();
        Make("Key", "Key").AddComponent<Key>().Awake();
        Make("Garden tool", "GardenTool").AddComponent<GardenTool>().Awake();
        Make("Door", "Door").AddComponent<KitchenDoor>();
        Application.LoadLevel("Garden");
        foreach (string tag in new[] { "Inventory", "Menu", "Key", "GardenTool" })
        {
            Assert.NotNull(GameObject.FindGameObjectWithTag(tag));
        }
        // Of the tagged objects, only the door is gone after the load.
        Assert.Null(GameObject.FindGameObjectWithTag("Door"));
    }

    // Drag and drop

    private MoveItemHandler Piece()
    {
        // The camera is tagged "MainCamera" and sized 800 by 600 pixels; the drag below maps mouse
        // pixels against this size.
        Camera camera = Make("Camera", "MainCamera").AddComponent<Camera>();
        camera.pixelWidth = 800;
        camera.pixelHeight = 600;
        GameObject pieceObject = Make("Piece");
        pieceObject.AddComponent<AudioSource>();
        MoveItemHandler piece = pieceObject.AddComponent<MoveItemHandler>();
        piece.imageAdminGUI = pieceObject.AddComponent<GUITexture>();
        piece.imageOptions = Images("loose", "over spot");
        piece.positionGuideX = 0.5f;
        piece.positionGuideY = 0.5f;
        piece.scaleXpressD = 2;
        piece.scaleYpressD = 3;
        piece.scaleXpressU = 0.5f;
        piece.scaleYpressU = 0.25f;
        GameObject spotObject = Make("Spot", "Spot");
        // The piece and the spot point at each other: the piece holds the spot's texture, and the
        // spot's HitTest holds the piece's image.
        piece.texture = spotObject.AddComponent<GUITexture>();
        spotObject.AddComponent<HitTest>().texture = piece.imageAdminGUI;
        piece.Start();
        // Mouse (400, 450) over 800 by 600 is (0.5, 0.75), where the drag puts the piece at z 0.1
        // with the press-down scale 2 by 3.
        Input.mousePosition = new Vector3(400, 450, 0);
        piece.OnMouseDrag();
        return piece;
    }

    private static HitTest Spot()
    {
        return GameObject.FindGameObjectWithTag("Spot").GetComponent<HitTest>();
    }

    [Fact]
    public void APieceDroppedOffItsSpotFollowsTheMouseThenGoesBack()
    {
        MoveItemHandler piece = Piece();
        AssertAt(0.5f, 0.75f, 0.1f, piece.transform);
        Assert.Equal(2, piece.transform.localScale.x);
        Assert.Equal(3, piece.transform.localScale.y);
        // Entering and then leaving the spot counts as a drop off it.
        Spot().OnMouseEnter();
        Spot().OnMouseExit();
        piece.OnMouseUp();
        piece.Update();
        Assert.Equal("loose", piece.imageAdminGUI.texture.name);
        // Off the spot the piece stays at (0.5, 0.75) but moves to z 3 and takes the release scale
        // 0.5 by 0.25.
        AssertAt(0.5f, 0.75f, 3, piece.transform);
        Assert.Equal(0.5f, piece.transform.localScale.x);
        Assert.Equal(0.25f, piece.transform.localScale.y);
    }

    [Fact]
    public void APieceDroppedOnItsSpotDriftsToItsPlaceAndGivesOnePicturePoint()
    {
        MoveItemHandler piece = Piece();
        Spot().OnMouseEnter();
        // Hovering over the spot switches the image to "over spot" on the next Update.
        piece.Update();
        Assert.Equal("over spot", piece.imageAdminGUI.texture.name);
        piece.OnMouseUp();
        piece.Update();
        // One Update after release moves y from 0.75 toward the guide at 0.5 by 0.006, to 0.744,
        // and gives one picture point.
        AssertAt(0.5f, 0.744f, 0.1f, piece.transform);
        Assert.Equal(1, Inventory.PicturePuzzlePoint);

        Input.mousePosition = new Vector3(0, 0, 0);
        // Dragging to the screen corner after the drop does not pull the piece there.
        piece.OnMouseDrag();
        Frames(0.2f, piece.Update);
        Assert.Equal(1, Inventory.PicturePuzzlePoint);
        Assert.Equal(0, Inventory.DollPuzzlePoint);
        // Twelve frames in 0.2 s, each taking 0.006 off 0.744, give about 0.672, so the piece
        // keeps drifting toward the guide and the point is not counted again.
        Assert.InRange(piece.transform.position.y, 0.67f, 0.68f);
    }

    [Fact]
    public void APlacedPieceHidesItsSpotAfterAMoment()
    {
        MoveItemHandler piece = Piece();
        Spot().OnMouseEnter();
        piece.OnMouseUp();
        Frames(0.5f, piece.Update);
        Assert.Equal(1, Inventory.PicturePuzzlePoint);
        // After about 30 frames the piece is at z -3 and the Spot object is gone.
        Assert.Equal(-3, piece.transform.position.z);
        Assert.Null(GameObject.FindGameObjectWithTag("Spot"));
    }

    [Fact]
    public void APieceDroppedInTheDollPuzzleGivesADollPoint()
    {
        // A started DollsActive makes the same drop count as a doll point rather than a picture
        // point.
        Make("Dolls").AddComponent<DollsActive>().Start();
        MoveItemHandler piece = Piece();
        Spot().OnMouseEnter();
        piece.OnMouseUp();
        piece.Update();
        Assert.Equal(1, Inventory.DollPuzzlePoint);
        Assert.Equal(0, Inventory.PicturePuzzlePoint);
    }

    // Puzzle ends

    [Fact]
    public void FourPicturePointsShowThePictureThenLoadTheBedroomOnce()
    {
        GameObject obj = Make("Picture");
        Enable picture = obj.AddComponent<Enable>();
        picture.imageAdminGUI = obj.AddComponent<GUITexture>();
        picture.imageOptions = Images("picture", "picture done", "empty frame");
        picture.Start();
        // With 0 points the picture shows its third image.
        Frames(0.5f, picture.Update, inventory.Update);
        Assert.Equal("empty frame", picture.imageAdminGUI.texture.name);

        Inventory.PicturePuzzlePoint = 4;
        // At 4 points the first image still shows after 2.9 s and the second after another 0.5 s,
        // with no level loaded yet.
        Frames(2.9f, picture.Update, inventory.Update);
        Assert.Equal("picture", picture.imageAdminGUI.texture.name);
        Frames(0.5f, picture.Update, inventory.Update);
        Assert.Equal("picture done", picture.imageAdminGUI.texture.name);
        Assert.Equal(4, Inventory.PicturePuzzlePoint);
        Assert.Null(Application.loadedLevelName);

        // Only the picture updates here; after 0.7 s more it has raised the points from 4 to 11.
        Frames(0.7f, picture.Update);
        Assert.Equal(11, Inventory.PicturePuzzlePoint);
        // The first inventory Update then loads the bedroom, and the next loads nothing.
        Assert.Equal("bedroom", LoadedBy(inventory.Update));
        Assert.Null(LoadedBy(inventory.Update));
    }

    [Fact]
    public void FiveDollPointsLoadTheBedroomOnceAndEndTheDollPuzzle()
    {
        Make("Dolls").AddComponent<DollsActive>().Start();
        Inventory.DollPuzzlePoint = 4;
        // Four doll points are not enough to load anything.
        Assert.Null(LoadedBy(inventory.Update));

        Inventory.DollPuzzlePoint = 5;
        Assert.Equal("bedroom", LoadedBy(inventory.Update));
        Assert.False(Inventory.dollsActive);
        // A second Update after the load does not load the bedroom again.
        Assert.Null(LoadedBy(inventory.Update));
    }

    // Sounds

    [Fact]
    public void RoomSoundPlaysOnStart()
    {
        GameObject obj = Make("Room");
        obj.AddComponent<AudioSource>();
        RoomSound room = obj.AddComponent<RoomSound>();
        room.openDoor = Clip("wind");
        room.Start();
        // Start alone plays the room sound once.
        Assert.Equal(1, Played("wind"));
    }

    [Fact]
    public void ADoorSoundRequestPlaysOnceAndIsCleared()
    {
        GameObject obj = Make("Door");
        obj.AddComponent<AudioSource>();
        DoorSound door = obj.AddComponent<DoorSound>();
        door.openDoor = Clip("creak");
        // The request is a static flag; two Updates play the creak once because the first Update
        // clears it.
        DoorSound.open = true;
        door.Update();
        door.Update();
        Assert.Equal(1, Played("creak"));
        Assert.False(DoorSound.open);
    }
}
