/*
 * Runs a point-and-click game through Unity MonoBehaviours that share state in static fields on
 * Inventory. Clicked objects set those flags, play one-shot clips and load levels by name, while
 * the Update methods of other components check the same flags every frame to swap GUITexture
 * images or to glide sprites toward a target. When a MoveItemHandler piece is dropped on a HitTest
 * zone, it adds a puzzle point, and Inventory.Update watches the point totals to load the bedroom
 * scene. Inventory, Inv_Meny, GardenTool and Key call DontDestroyOnLoad on their GameObjects, so
 * they persist across level loads.
 */
using UnityEngine;

[global::System.Serializable]
public class DoorSound : MonoBehaviour
{
    public virtual void Update()
    {
        // The flag is static and shared. With several DoorSound components, only the first one
        // whose Update runs after the flag is set sees true and plays; the others find it already
        // cleared.
        if (DoorSound.open)
        {
            DoorSound.open = false;
            PlaySound();
        }
    }

    public virtual void PlaySound()
    {
        audio.PlayOneShot(openDoor, 1.9f);
    }

    public AudioClip openDoor;
    [global::System.NonSerialized]
    public static bool open;
}

/// <summary>
/// imageOptions needs at least three entries, because Start shows index 2 and Update uses indexes 0
/// and 1.
/// </summary>
[global::System.Serializable]
public class Enable : MonoBehaviour
{
    public virtual void Start()
    {
        imageAdminGUI.texture = imageOptions[2];
    }

    public virtual void Update()
    {
        // While there are 4 or more points and changeTimer is under 3, this shows index 0, enables
        // this object's GUITexture, sets z to 3 and adds to the timer. For example, at about 60
        // frames per second the timer passes 3 after roughly 180 frames. The next branch then
        // keeps counting and shows index 1, and about one second later PicturePuzzlePoint is set
        // to 11.
        if (Inventory.PicturePuzzlePoint >= 4 && changeTimer < 3f)
        {
            imageAdminGUI.texture = imageOptions[0];
            guiTexture.enabled = true;
            transform.position = new Vector3(transform.position.x, transform.position.y, 3);
            changeTimer += Time.deltaTime;
        }
        if (changeTimer > 3f)
        {
            changeTimer += Time.deltaTime;

            imageAdminGUI.texture = imageOptions[1];
        }
        if (changeTimer > 4f)
        {
            // This runs on every frame after 4 seconds. Inventory's loadedAfterPictureP flag keeps
            // the repeated value from loading the bedroom more than once.
            Inventory.PicturePuzzlePoint = 11;
        }
    }

    private float changeTimer;
    private float finishTimer;
    public Texture2D[] imageOptions;
    public GUITexture imageAdminGUI;
}

[global::System.Serializable]
public class GardenDoor : MonoBehaviour
{
    public virtual void OnMouseDown()
    {
        // vaseOpened is set by clicking the Key or by Inventory.VaseKnust, so this door does
        // nothing until then.
        if (Inventory.vaseOpened)
        {
            Application.LoadLevel(levelToLoad);
        }
    }

    public string levelToLoad;
}

[global::System.Serializable]
public class GardenTool : MonoBehaviour
{
    public virtual void Awake()
    {
        Object.DontDestroyOnLoad(transform.gameObject);
    }

    public virtual void Start()
    {
        playSound = true;
        adjustmentSpeed = 0.006f;
        pressed = false;

        // When the scene is loaded again, the new copy of the tool sees the flag already set and
        // destroys itself, which leaves only the persisted copy that was picked up.
        if (Inventory.GardenTool)
        {
            Debug.Log("Delete!");
            Destroy(gameObject);
        }
    }

    public virtual void Update()
    {
        // Each axis moves a fixed 0.006 units per frame, so the speed depends on the frame rate.
        // Near the target, the two checks on an axis cancel within one frame: with y at moveY
        // minus 0.003, the first lifts it to moveY plus 0.003 and the second puts it straight
        // back.
        if (pressed)
        {
            if (transform.position.y < moveY)
            {
                transform.Translate(0f, adjustmentSpeed, 0f);
            }
            if (transform.position.y > moveY)
            {
                transform.Translate(0f, -adjustmentSpeed, 0f);
            }
            if (transform.position.x < moveX)
            {
                transform.Translate(adjustmentSpeed, 0f, 0f);
            }
            if (transform.position.x > moveX)
            {
                transform.Translate(-adjustmentSpeed, 0f, 0f);
            }

        }
    }

    public virtual void OnMouseDown()
    {
        pressed = true;
        Inventory.GardenTool = true;

        // Only the first click plays the clip; later clicks still set the flags.
        if (playSound)
        {
            audio.PlayOneShot(moveItem, 1.9f);
            playSound = false;
        }
    }

    public float moveX;
    public float moveY;
    private bool pressed;
    private float adjustmentSpeed;
    private bool playSound;
    public AudioClip moveItem;
}

/// <summary>
/// texture should reference the draggable item's GUITexture. SendMessage delivers PlaceItemT or
/// PlaceItemF to every component on that GameObject, which flips MoveItemHandler.itemHasBeenPlaced
/// while the pointer is over this zone.
/// </summary>
[global::System.Serializable]
public class HitTest : MonoBehaviour
{
    public virtual void OnMouseEnter()
    {
        texture.guiTexture.SendMessage("PlaceItemT");

    }

    public virtual void OnMouseExit()
    {
        texture.guiTexture.SendMessage("PlaceItemF");
    }

    /// <summary>
    /// This receives the HideItem message that MoveItemHandler sends after a drop and removes the
    /// zone.
    /// </summary>
    public virtual void HideItem()
    {
        Destroy(gameObject);
    }

    public GUITexture texture;
}

[global::System.Serializable]
public class Cubbord : MonoBehaviour
{
    public virtual void Start()
    {
        soundPlay = false;
    }

    public virtual void Update()
    {
        if (Inventory.cubbordOpened)
        {
            imageAdminGUI.texture = imageOptions[0];

            // soundPlay lasts only as long as this component. After a level reload with
            // cubbordOpened already true, the new instance plays the clip once as soon as it
            // updates.
            if (!soundPlay)
            {
                audio.PlayOneShot(moveItem, 1.9f);
                soundPlay = true;
            }
        }
        else
        {
            imageAdminGUI.texture = imageOptions[1];
        }
    }

    public Texture2D[] imageOptions;
    public GUITexture imageAdminGUI;
    public AudioClip moveItem;
    private bool soundPlay;
}

/// <summary>
/// Once a scene containing this component starts, MoveItemHandler.GivePoints adds to
/// DollPuzzlePoint instead of PicturePuzzlePoint.
/// </summary>
[global::System.Serializable]
public class DollsActive : MonoBehaviour
{
    public virtual void Start()
    {
        Inventory.dollsActive = true;
    }
}

[global::System.Serializable]
public class DollsPressed : MonoBehaviour
{
    public virtual void OnMouseDown()
    {
        // When DollPuzzlePoint is exactly 5, a click stops loading the level, so the finished doll
        // puzzle is not entered again.
        if (Inventory.DollPuzzlePoint != 5)
        {
            Application.LoadLevel(levelToLoad);
        }
    }

    public string levelToLoad;
}

[global::System.Serializable]
public class Inv_Meny : MonoBehaviour
{
    public virtual void Awake()
    {
        Object.DontDestroyOnLoad(transform.gameObject);
    }
}

[global::System.Serializable]
public class Oven : MonoBehaviour
{
    public virtual void Start()
    {

    }

    public virtual void Update()
    {
        // This uses the same two-image swap as Cubbord, driven by ovenOpened, which
        // Inventory.openOven sets, but it plays no sound.
        if (Inventory.ovenOpened)
        {
            imageAdminGUI.texture = imageOptions[0];
        }
        else
        {
            imageAdminGUI.texture = imageOptions[1];
        }
    }

    public Texture2D[] imageOptions;
    public GUITexture imageAdminGUI;
}

[global::System.Serializable]
public class Vase : MonoBehaviour
{
    public virtual void Start()
    {
        play = true;
    }

    public virtual void Update()
    {
        if (Inventory.vaseOpened)
        {
            imageAdminGUI.texture = imageOptions[0];
            // play is reset in Start, so each newly loaded Vase plays the clip once if vaseOpened
            // is already true.
            if (play)
            {
                audio.PlayOneShot(openDoor, 0.9f);
                play = false;
                Debug.Log("PlayingSound");
            }
        }
        else
        {
            imageAdminGUI.texture = imageOptions[1];
        }
    }

    public Texture2D[] imageOptions;
    public GUITexture imageAdminGUI;
    public AudioClip openDoor;
    private bool play;
}

/// <summary>
/// The state lives in static fields, so any component can read it without holding a reference.
/// Methods such as cubbordOpen and VaseKnust are reached by name through Inventory_Klikked.
/// </summary>
[global::System.Serializable]
public class Inventory : MonoBehaviour
{
    public virtual void Awake()
    {
        Object.DontDestroyOnLoad(transform.gameObject);
    }

    public virtual void Start()
    {
        // Start runs once per component, so the persisted instance resets the shared state only
        // once. Any further Inventory component that starts would reset all of it again.
        teddyMoved = false;
        cubbordOpened = false;
        dollsActive = false;
        PicturePuzzlePoint = 0;
        DollPuzzlePoint = 0;
        loadedAfterPictureP = false;
        loadedAfterDollP = false;
        GardenTool = false;
        ovenOpened = false;
        vaseOpened = false;
    }

    public virtual void Update()
    {
        // The loadedAfter flags belong to this instance. Each puzzle's return to the bedroom
        // therefore happens only once, even though the totals stay at 11 or 5 afterwards.
        if (PicturePuzzlePoint == 11 && !loadedAfterPictureP)
        {
            Application.LoadLevel("bedroom");
            loadedAfterPictureP = true;
        }
        if (DollPuzzlePoint == 5 && !loadedAfterDollP)
        {
            Application.LoadLevel("bedroom");
            loadedAfterDollP = true;
            // Clearing dollsActive sends later MoveItemHandler points back to PicturePuzzlePoint.
            dollsActive = false;
        }
    }

    public virtual void GirlPuzzlePoints()
    {

        PicturePuzzlePoint++;
        Debug.Log(PicturePuzzlePoint);

    }

    public virtual void cubbordOpen()
    {
        cubbordOpened = true;
    }

    public virtual void VaseKnust()
    {
        vaseOpened = true;
    }

    public virtual void openOven()
    {
        if (ovenOpened == false)
        {
            ovenOpened = true;
        }
    }

    [global::System.NonSerialized]
    public static bool GardenTool;
    [global::System.NonSerialized]
    public static bool ovenOpened;
    [global::System.NonSerialized]
    public static bool vaseOpened;
    [global::System.NonSerialized]
    public static bool teddyMoved;
    [global::System.NonSerialized]
    public static bool cubbordOpened;
    [global::System.NonSerialized]
    public static bool dollsActive;
    [global::System.NonSerialized]
    public static int PicturePuzzlePoint;
    [global::System.NonSerialized]
    public static int DollPuzzlePoint;
    private bool loadedAfterPictureP;
    private bool loadedAfterDollP;
}

[global::System.Serializable]
public class Inventory_Klikked : MonoBehaviour
{
    public virtual void Start()
    {
        // An object tagged Inventory must already exist when Start runs, because the lookup is
        // done only once, here.
        inventoryObject = GameObject.FindGameObjectWithTag("Inventory");
    }

    public virtual void OnMouseDown()
    {
        // SendMessage reaches every component on that GameObject. By default it logs an error if
        // none of them has a method named functionToRun.
        inventoryObject.GetComponent<Inventory>().SendMessage(functionToRun);
    }

    public string functionToRun;
    private GameObject inventoryObject;
}

[global::System.Serializable]
public class Key : MonoBehaviour
{
    public virtual void Awake()
    {
        Object.DontDestroyOnLoad(transform.gameObject);
    }

    public virtual void Start()
    {
        // As with GardenTool, a reloaded scene's copy removes itself if the key was already taken,
        // leaving the persisted copy.
        if (Inventory.vaseOpened)
        {
            Debug.Log("Delete!");
            Destroy(gameObject);
        }
        adjustmentSpeed = 0.006f;
        pressed = false;
        transform.position = new Vector3(transform.position.x, transform.position.y, -1);
    }

    public virtual void Update()
    {
        if (Inventory.vaseOpened)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, 3);
        }

        if (pressed)
        {
            if (transform.position.y < moveY)
            {
                transform.Translate(0f, adjustmentSpeed, 0f);
            }
            if (transform.position.y > moveY)
            {
                transform.Translate(0f, -adjustmentSpeed, 0f);
            }
            if (transform.position.x < moveX)
            {
                transform.Translate(adjustmentSpeed, 0f, 0f);
            }
            if (transform.position.x > moveX)
            {
                transform.Translate(-adjustmentSpeed, 0f, 0f);
            }
        }
    }

    public virtual void OnMouseDown()
    {
        // pressed is checked before it is set, so only the first click plays takeKey. vaseOpened
        // turns true at once, so Update sets z to 3 from the next frame on.
        if (!pressed)
        {
            audio.PlayOneShot(takeKey, 1.9f);
        }
        pressed = true;
        Inventory.vaseOpened = true;
    }

    public float moveX;
    public float moveY;
    private bool pressed;
    private float adjustmentSpeed;
    public AudioClip takeKey;
}

[global::System.Serializable]
public class KitchenDoor : MonoBehaviour
{
    /// <summary>
    /// This loads on every click with no condition. levelToLoad must name a scene included in the
    /// build.
    /// </summary>
    public virtual void OnMouseDown()
    {
        Application.LoadLevel(levelToLoad);
    }

    public string levelToLoad;
}

/// <summary>
/// While dragged, the piece follows the mouse. Releasing it while a zone has set itemHasBeenPlaced
/// sets dropped. From then on, Update glides the piece to (positionGuideX, positionGuideY), awards
/// one point and, after 0.3 seconds, sends HideItem to the zone. Releasing it anywhere else sets z
/// to 3 and applies the released scale.
/// </summary>
[global::System.Serializable]
public class MoveItemHandler : MonoBehaviour
{
    public virtual void Start()
    {
        hideTimer = 0;

        itemHasBeenPlaced = false;
        adjustmentSpeed = 0.006f;

        getPoint = true;
    }

    public virtual void Update()
    {
        // Index 0 shows while the piece is off target and index 1 while the pointer is over a
        // zone, following the HitTest messages.
        if (itemHasBeenPlaced == false)
        {
            imageAdminGUI.texture = imageOptions[0];
        }
        else
        {
            imageAdminGUI.texture = imageOptions[1];
        }

        if (itemHasBeenPlaced && dropped)
        {
            if (transform.position.y < positionGuideY)
            {
                transform.Translate(0f, adjustmentSpeed, 0f);

            }
            if (transform.position.y > positionGuideY)
            {
                transform.Translate(0f, -adjustmentSpeed, 0f);
            }
            if (transform.position.x < positionGuideX)
            {
                transform.Translate(adjustmentSpeed, 0f, 0f);
            }
            if (transform.position.x > positionGuideX)
            {
                transform.Translate(-adjustmentSpeed, 0f, 0f);
            }

            hideTimer += Time.deltaTime;

            // 0.3 seconds after the drop the item is hidden once; pointGotten keeps it from repeating.
            if(hideTimer >= 0.3f)
            {
                if(!pointGotten)
                {
                    pointGotten = true;
                    transform.position = new Vector3(transform.position.x, transform.position.y, -3);
                    texture.guiTexture.SendMessage("HideItem");
                }
                
            }
            // getPoint stays true from Start until the first call, so the point is granted on the
            // first frame after the drop, before the hide.
            if (getPoint)
            {
                GivePoints();
            }
            
        }
    }

    /// <summary>
    /// This check also guards direct calls, so each component adds at most one point. For example,
    /// once DollsActive has run, five drops raise DollPuzzlePoint to 5, and Inventory.Update then
    /// loads the bedroom.
    /// </summary>
    public virtual void GivePoints()
    {
        if (getPoint)
        {
            getPoint = false;
            Debug.Log("point");
            if (!Inventory.dollsActive)
            {
                Inventory.PicturePuzzlePoint++;
            }

            if (Inventory.dollsActive)
            {
                Inventory.DollPuzzlePoint++;
            }
        }
    }

    public virtual void PlaceItemF()
    {
        itemHasBeenPlaced = false;
    }

    public virtual void PlaceItemT()
    {
        itemHasBeenPlaced = true;
    }

    public virtual void OnMouseDrag()
    { // Moves the image on drag.

        // While the pointer is over a zone, drag frames leave the piece where it is. Leaving the
        // zone clears the flag through PlaceItemF, and dragging resumes.
        if (itemHasBeenPlaced)
        {
            return;
        }

        transform.position = Camera.main.ScreenToViewportPoint(Input.mousePosition); // Directly assigns it to the mouse.
        // ScreenToViewportPoint maps pixels to 0 to 1 coordinates, the same space that GUITexture
        // positions use.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0.1f);
        transform.localScale = new Vector3(scaleXpressD, transform.localScale.y, transform.localScale.z);
        transform.localScale = new Vector3(transform.localScale.x, scaleYpressD, transform.localScale.z);
    }

    public virtual void OnMouseDown()
    {
        audio.PlayOneShot(openDoor, 1.9f);
    }

    public virtual void OnMouseUp()
    {

        if (itemHasBeenPlaced)
        {
            // if the image is placed at the right place
            transform.localScale = new Vector3(scaleXpressD, transform.localScale.y, transform.localScale.z);
            transform.localScale = new Vector3(transform.localScale.x, scaleYpressD, transform.localScale.z);
            dropped = true;
        }

        if (itemHasBeenPlaced == false)
        {
            // if image is not placed at the right place
            transform.position = new Vector3(transform.position.x, transform.position.y, 3);
            transform.localScale = new Vector3(scaleXpressU, transform.localScale.y, transform.localScale.z);
            transform.localScale = new Vector3(transform.localScale.x, scaleYpressU, transform.localScale.z);
        }
        // so that the image dosent interfer with others.
    }

    private bool itemHasBeenPlaced;
    private bool dropped;
    private float adjustmentSpeed;
    public Texture2D[] imageOptions;
    public GUITexture imageAdminGUI;
    public float positionGuideX;
    public float positionGuideY;
    public float scaleYpressD;
    public float scaleXpressD;
    public float scaleYpressU;
    public float scaleXpressU;
    public GUITexture texture;
    public AudioClip openDoor;
    // So that not all objects can suddenly set off an event.
    private bool getPoint;
    private bool pointGotten;
    /// <summary>
    /// This counts only on frames where the piece is both placed and dropped, and it is never
    /// reset.
    /// </summary>
    private float hideTimer;
}

/// <summary>
/// This glides like GardenTool but sets no shared flag, and the clip plays on every click.
/// </summary>
[global::System.Serializable]
public class MoveObject : MonoBehaviour
{
    public virtual void Start()
    {
        adjustmentSpeed = 0.006f;
        pressed = false;
    }

    public virtual void Update()
    {
        if (pressed)
        {
            if (transform.position.y < moveY)
            {
                transform.Translate(0f, adjustmentSpeed, 0f);
            }
            if (transform.position.y > moveY)
            {
                transform.Translate(0f, -adjustmentSpeed, 0f);
            }
            if (transform.position.x < moveX)
            {
                transform.Translate(adjustmentSpeed, 0f, 0f);
            }
            if (transform.position.x > moveX)
            {
                transform.Translate(-adjustmentSpeed, 0f, 0f);
            }
        }
    }

    public virtual void OnMouseDown()
    {
        pressed = true;
        audio.PlayOneShot(moveItem, 1.9f);
    }

    public float moveX;
    public float moveY;
    private bool pressed;
    private float adjustmentSpeed;
    public AudioClip moveItem;
}

[global::System.Serializable]
public class OpenDoorGardenTool : MonoBehaviour
{
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnMouseDown()
    {
        // The flag is static, so picking up the garden tool in any scene unlocks this.
        if (Inventory.GardenTool)
        {
            Application.LoadLevel("Garden");
        }
    }
}

[global::System.Serializable]
public class PicturePortalPressed : MonoBehaviour
{
    public virtual void OnMouseDown()
    {
        // The two tests together cover every value. Below 10 reopens the puzzle; 10 or more,
        // including the 11 set by Enable, opens the finished scene.
        if (Inventory.PicturePuzzlePoint < 10)
        {
            Application.LoadLevel("Puzzle_Girl_Picture");
        }

        if (Inventory.PicturePuzzlePoint >= 10)
        {
            Application.LoadLevel("Puzzle_Girl_Picture_Done");
        }
    }
}

[global::System.Serializable]
public class PortalPressed : MonoBehaviour
{
    public virtual void OnMouseDown()
    {
        Application.LoadLevel(levelToLoad);
    }

    public string levelToLoad;
}

[global::System.Serializable]
public class RoomSound : MonoBehaviour
{
    public virtual void Start()
    {
        // This plays once each time a scene containing this component loads.
        audio.PlayOneShot(openDoor, 8.01f);
    }

    public AudioClip openDoor;
}

[global::System.Serializable]
public class StartChat : MonoBehaviour
{
    public virtual void Start()
    {
        // Stages 1 to 3 select imageOptions 0 to 2. The third click makes the stage 4, and the
        // next Update loads Halway.
        chatStage = 1;
    }

    public virtual void Update()
    {
        if (chatStage == 1)
        {
            imageAdminGUI.texture = imageOptions[0];

        }
        if (chatStage == 2)
        {
            imageAdminGUI.texture = imageOptions[1];
        }
        if (chatStage == 3)
        {
            imageAdminGUI.texture = imageOptions[2];
        }
        if (chatStage == 4)
        {
            Application.LoadLevel("Halway");
        }
    }

    public virtual void OnMouseDown()
    {
        chatStage++;
        Debug.Log(chatStage);
    }

    public Texture2D[] imageOptions;
    public GUITexture imageAdminGUI;
    private int chatStage;
}

[global::System.Serializable]
public class VinesDoor : MonoBehaviour
{
    public virtual void OnMouseDown()
    {
        // This uses the same gate as OpenDoorGardenTool, but the destination comes from
        // levelToLoad.
        if (Inventory.GardenTool)
        {
            Application.LoadLevel(levelToLoad);
        }
    }

    public string levelToLoad;
}
