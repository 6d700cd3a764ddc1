/*
 * Drives keyboard and gamepad navigation over a graph of ControllerSelection nodes linked up,
 * down, left, right, inside and back. Update reads the raw axes, limits how often a held direction
 * repeats a move, and handles the Action, Back and Menu buttons. Every move is wrapped in
 * BeforeSelection, which releases hover on the old node, and AfterSelection, which hovers the new
 * node and sizes and places the selection graphic. Select lets clicks and other scripts choose a
 * node. Each time the component is enabled it restarts from the node assigned in the inspector.
 */
using UnityEngine;

public class ControllerSelectionManager : MonoBehaviour {
  /// <summary>
  /// Seconds a held direction must wait before it moves the selection again.
  /// </summary>
  private const float INPUT_WAIT_TIME = 0.2f;
  public static ControllerSelectionManager instance;
  /// <summary>
  /// Static, so every manager shares it; mouse clicks through Select turn it off, and arrow moves
  /// turn it back on.
  /// </summary>
  public static bool arrowBasedSelection = true;
  public bool escapeToGoBack;
  public GameObject selectionGraphic;
  public ControllerSelection currentSelection;
  /// <summary>
  /// The inspector's starting node, kept because currentSelection is cleared in Awake and reset on
  /// every enable.
  /// </summary>
  private ControllerSelection originalSelection;
  [HideInInspector]
  public bool goInside = false;
  [HideInInspector]
  public bool goBack = false;
  /// <summary>
  /// Time of the last move; it is reset to 0 when the stick is released, so the next press acts at
  /// once.
  /// </summary>
  private float prevTime;
  /// <summary>
  /// Time of the previous frame, used to scale panel scrolling by frame length.
  /// </summary>
  private float prevTimeForDelta;
  private GameObject playBtn;
  private Vector3 selectPos;
  private Vector3 selectPosOffset;
  private BoxCollider selectionBoxCollider;
  private UIDraggablePanel selectionDragPanel;
  private UIButtonScale selectionBtnScale;
  private UIButtonColor selectionBtnColor;

  public void Awake() {
    instance = this;
    prevTime = 0;
    prevTimeForDelta = 0;
    playBtn = GameObject.Find("Play Button");
    originalSelection = currentSelection;
    currentSelection = null;
    if (selectionGraphic != null)
      selectionGraphic.SetActive(false);
    // The manager stays idle until another script enables it.
    enabled = false;
  }

  public void OnEnable() {
    // Re-enabling always restarts from originalSelection, the starting node that Awake kept.
    currentSelection = originalSelection;
    if (arrowBasedSelection)
      AfterSelection(true);
  }

  public void OnDisable() {
    Deselect();
  }

  public void Update() {
    float x = Input.GetAxisRaw("Horizontal");
    float y = Input.GetAxisRaw("Vertical");
    if (x == 0.0f && y == 0.0f)
      prevTime = 0.0f;
    // With a direction held and a move at t = 1.0, the next move can happen only after t = 1.2.
    if (Time.realtimeSinceStartup - prevTime > INPUT_WAIT_TIME) {
      // Vertical input is tested first, so a diagonal press moves only up or down.
      if (y > 0) {
        if (currentSelection.up != null && currentSelection.up.selectable) {
          BeforeSelection();
          currentSelection = currentSelection.up;
          AfterSelection();
        } else if (selectionDragPanel != null) {
          // With no selectable neighbour, the draggable panel scrolls instead: y = 1 over a 0.016
          // s frame scrolls by 0.016.
          selectionDragPanel.Scroll(y * (Time.realtimeSinceStartup - prevTimeForDelta));
          selectionDragPanel.RestrictWithinBounds(true);
        }
      } else if (y < 0) {
        if (currentSelection.down != null && currentSelection.down.selectable) {
          BeforeSelection();
          currentSelection = currentSelection.down;
          AfterSelection();
        } else if (selectionDragPanel != null) {
          selectionDragPanel.Scroll(y * (Time.realtimeSinceStartup - prevTimeForDelta));
          selectionDragPanel.RestrictWithinBounds(true);
        }
      } else if (x > 0) {
        if (currentSelection.right != null && currentSelection.right.selectable) {
          BeforeSelection();
          currentSelection = currentSelection.right;
          AfterSelection();
        } else if (currentSelection.rightToGoInside && currentSelection.inside != null) {
          goInside = true;
        }
      } else if (x < 0) {
        if (currentSelection.left != null && currentSelection.left.selectable) {
          BeforeSelection();
          currentSelection = currentSelection.left;
          AfterSelection();
        } else if (currentSelection.leftToGoBack && currentSelection.back != null) {
          goBack = true;
        }
      }
      if (Input.GetButtonDown("Action") || goInside) {
        // Nodes whose names end in "Button" get selectOverride set and then receive OnClick.
        bool isButton = currentSelection.name.EndsWith("Button");
        if (isButton) {
          currentSelection.selectOverride = true;
          currentSelection.SendMessage("OnClick");
        }
        if (currentSelection != null && currentSelection.inside != null && currentSelection.inside.selectable && currentSelection.inside.gameObject.activeInHierarchy) {
          BeforeSelection();
          // Records the way back so that Back from the inner node returns here.
          currentSelection.inside.back = currentSelection;
          currentSelection = currentSelection.inside;
          AfterSelection();
        }
        goInside = false;
      }
      // Goes back on Back; on Menu when escape is allowed globally or by this node; or on a
      // left-edge press.
      if (Input.GetButtonDown("Back") || (Input.GetButtonDown("Menu") && (escapeToGoBack || currentSelection.escToGoBack)) || goBack) {
        if (currentSelection.back != null) {
          BeforeSelection();
          currentSelection = currentSelection.back;
          AfterSelection();
          currentSelection.SendMessage("OnControllerBackedTo", SendMessageOptions.DontRequireReceiver);
          // After going back, the node is clicked again if its inside node is still active and
          // marked onClickOnBack.
          if (currentSelection.inside.gameObject.activeInHierarchy && currentSelection.inside.onClickOnBack) {
            currentSelection.selectOverride = true;
            currentSelection.SendMessage("OnClick");
          }
        } else if (currentSelection.name.StartsWith("Tab")) {
          if (playBtn != null) {
            playBtn.SendMessage("OnClick");
            arrowBasedSelection = true;
          }
        } else if (currentSelection.rootExit) {
          // A root node exits by disabling the manager, and OnDisable then clears the selection.
          instance.enabled = false;
        }
        goBack = false;
      }
    }
    // Stored every frame, including frames where the wait time blocks movement.
    prevTimeForDelta = Time.realtimeSinceStartup;
  }

  /// <summary>
  /// Ignored while disabled. A click only caches the node's components and hides the graphic, while
  /// any other call highlights the node in full.
  /// </summary>
  public void Select(ControllerSelection sel, bool isClick) {
    if (!enabled)
      return;
    BeforeSelection();
    currentSelection = sel;
    prevTime = Time.realtimeSinceStartup;
    if (isClick) {
      StoreCurrentSelectionComponents();
      if (selectionGraphic != null) {
        arrowBasedSelection = false;
        selectionGraphic.SetActive(false);
      }
    } else {
      arrowBasedSelection = true;
      AfterSelection();
    }
  }

  public void Deselect() {
    BeforeSelection();
    currentSelection = null;
    selectionBtnColor = null;
    selectionBtnScale = null;
    prevTime = Time.realtimeSinceStartup;
    if (selectionGraphic != null)
      selectionGraphic.SetActive(false);
  }

  /// <summary>
  /// Does nothing for a null or inactive node. It unlocks before sending the unhover, the reverse
  /// of AfterSelection, so each OnHover is sent while the lock is off.
  /// </summary>
  public void BeforeSelection() {
    if (currentSelection == null || !currentSelection.gameObject.activeInHierarchy)
      return;
    if (selectionBtnScale != null) {
      selectionBtnScale.SendMessage("HoverLock", false);
      selectionBtnScale.SendMessage("OnHover", false);
    }
    if (selectionBtnColor != null) {
      selectionBtnColor.SendMessage("HoverLock", false);
      selectionBtnColor.SendMessage("OnHover", false);
    }
  }

  /// <summary>
  /// When init is true, as it is from OnEnable, no click sound plays and non-button nodes are not
  /// clicked automatically.
  /// </summary>
  public void AfterSelection(bool init = false) {
    if (currentSelection == null || !currentSelection.gameObject.activeInHierarchy)
      return;
    arrowBasedSelection = true;
    bool isButton = currentSelection.name.EndsWith("Button");
    bool isTab = currentSelection.name.StartsWith("Tab");
    if (selectionGraphic != null)
      selectionGraphic.SetActive(currentSelection.showSelectionGraphic);
    
    prevTime = Time.realtimeSinceStartup;
    StoreCurrentSelectionComponents();
    if (selectionBtnScale != null) {
      selectionBtnScale.SendMessage("OnHover", true);
      selectionBtnScale.SendMessage("HoverLock", true);
    }
    if (selectionBtnColor != null) {
      selectionBtnColor.SendMessage("OnHover", true);
      selectionBtnColor.SendMessage("HoverLock", true);
    }
    if (selectionGraphic != null) {
      selectPos = currentSelection.transform.position;
      selectPos.z = selectionGraphic.transform.position.z;
      // This holds the node's position for now; after the tab shift it becomes the graphic's
      // offset from the node.
      selectPosOffset = selectPos;
      selectionGraphic.transform.position = selectPos;
      if (selectionDragPanel != null) {
        Vector4 dragClip = selectionDragPanel.panel.clipRange;
        // Inside a drag panel the size follows the clip area plus 40 padding: scale (1,1,1) with a
        // 300x200 clip gives (340,240,41).
        selectionGraphic.transform.localScale = Vector3.Scale(
          currentSelection.transform.localScale, new Vector3(dragClip.z, dragClip.w, 1f)) + 
          (Vector3.one * 40);
        selectPos = selectionGraphic.transform.localPosition + new Vector3(dragClip.x, dragClip.y, 0f);
        selectionGraphic.transform.localPosition = selectPos;
      } else if (selectionBoxCollider != null) {
        selectionGraphic.transform.localScale = Vector3.Scale(
          currentSelection.transform.localScale, 
          selectionBoxCollider.size) + (Vector3.one * 40);
      } else {
        selectionGraphic.transform.localScale = currentSelection.transform.localScale + (Vector3.one * 40);
      }
      // The tween pulses from the fitted size up to 20 units larger.
      TweenScale ts = selectionGraphic.GetComponent<TweenScale>();
      ts.from = selectionGraphic.transform.localScale;
      ts.to = selectionGraphic.transform.localScale + (Vector3.one * 20);
      ts.Reset();
    }
    if (isTab) {
      if (selectionGraphic != null) {
        selectPos = selectionGraphic.transform.localPosition;
        // Tabs shift the graphic 60 units left and play no click sound.
        selectPos.x -= 60;
        selectionGraphic.transform.localPosition = selectPos;
      }
    } else if (!init) {
      GM.SM.PlayEffectOnceAllowOverlap("UI_Click", false);
    }
    if (selectionGraphic != null)
      selectPosOffset = selectionGraphic.transform.position - selectPosOffset;
    // Non-button nodes outside drag panels act as soon as an arrow move reaches them.
    if (!isButton && selectionDragPanel == null && !init) { 
      currentSelection.selectOverride = true;
      currentSelection.SendMessage("OnClick");
    }
  }

  /// <summary>
  /// Keeps the graphic on a moving node, using the offset from the last AfterSelection.
  /// </summary>
  public void UpdateSelectionGraphicPosition() {
    selectPos = currentSelection.transform.position + selectPosOffset;
    selectPos.z = selectionGraphic.transform.position.z;
    selectionGraphic.transform.position = selectPos;
  }

  /// <summary>
  /// Each cached reference is null when the node lacks that component.
  /// </summary>
  private void StoreCurrentSelectionComponents() {
    selectionBoxCollider = currentSelection.GetComponent<BoxCollider>();
    selectionDragPanel = currentSelection.GetComponent<UIDraggablePanel>();
    selectionBtnScale = currentSelection.GetComponent<UIButtonScale>();
    selectionBtnColor = currentSelection.GetComponent<UIButtonColor>();
  }

  public void OnDestroy() {
    instance = null;
  }
}
