using UnityEngine;

public class GUI_Character_Button : MonoBehaviour {

  //This is the character that will be swapped to when this button is pressed.
  [HideInInspector]
  public Player_Movement attachedCharacter;
  
  //Object container
  public GameObject charButton;
  
  //This is the sprite of the character attached to this GUI button.
  public UISprite monsterSprite;
  
  private void OnClick()
  {
    Character_Selector.instance.CharacterButtonClick(attachedCharacter);
  }

  public void Activate()
  {
    charButton.SetActive(true);
  }
  
  public void Deactivate()
  {
    charButton.SetActive(false);
  }

  /// <summary>
  /// Links both ways: the character gets this button as its characterButton.
  /// </summary>
  public void SetCharacter(Player_Movement character)
  {
    attachedCharacter = character;
    character.characterButton = this;
    monsterSprite.GetComponent<UISprite>().spriteName = attachedCharacter.characterIcon;
    monsterSprite.GetComponent<UISprite>().MakePixelPerfect();
  }
}
