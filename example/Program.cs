// The example start: plays the engine's part for the game's opening chat and the hallway's cupboard.
// There are no scene files, so it makes the objects those scenes would hold; the images are named
// placeholders.
using UnityEngine;

Time.deltaTime = 1f / 60f;

GameObject inventoryObject = new GameObject("Inventory");
inventoryObject.tag = "Inventory";
Inventory inventory = inventoryObject.AddComponent<Inventory>();
Inv_Meny menu = inventoryObject.AddComponent<Inv_Meny>();
inventory.Awake();
menu.Awake();
inventory.Start();

GameObject chatObject = new GameObject("Chat");
StartChat chat = chatObject.AddComponent<StartChat>();
chat.imageAdminGUI = chatObject.AddComponent<GUITexture>();
chat.imageOptions = new Texture2D[]
{
    new Texture2D { name = "chat_1" }, new Texture2D { name = "chat_2" }, new Texture2D { name = "chat_3" }
};
chat.Start();
chat.Update();
while (Application.loadedLevelName != "Halway")
{
    Debug.Log("The chat shows " + chat.imageAdminGUI.texture.name);
    chat.OnMouseDown();
    chat.Update();
}

GameObject cupboardObject = new GameObject("Cupboard");
Cubbord cupboard = cupboardObject.AddComponent<Cubbord>();
cupboard.imageAdminGUI = cupboardObject.AddComponent<GUITexture>();
cupboardObject.AddComponent<AudioSource>();
cupboard.imageOptions = new Texture2D[] { new Texture2D { name = "cupboard_open" }, new Texture2D { name = "cupboard_closed" } };
cupboard.moveItem = new AudioClip { name = "cupboard_creak" };
Inventory_Klikked click = cupboardObject.AddComponent<Inventory_Klikked>();
click.functionToRun = "cubbordOpen";
cupboard.Start();
click.Start();
click.OnMouseDown();
cupboard.Update();
Debug.Log("The cupboard shows " + cupboard.imageAdminGUI.texture.name);
