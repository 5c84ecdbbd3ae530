/*
 * Runs the stage's input loop. Every physics step it builds one movement vector from the arrow
 * keys or the on-screen joystick and passes it to the player. Start also hands the player to the
 * camera and car managers. A pointer press on this object starts a per-step stream that turns
 * finger drag into camera aim until the press ends.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using UnityEngine.EventSystems;
using CommonLibrary;

public class StageManager : MonoBehaviour
{
    [SerializeField]
    private Joystick joystick;
    [SerializeField]
    private Transform cameraRotationTr;
    [SerializeField]
    private CameraController cameraController;
    [SerializeField]
    private PlayerController playerController;
    [SerializeField]
    private CarManager carManager;
    private Transform playerTr;
    private Transform characterTr;

    private ObservableEventTrigger trigger;
    /// <summary>
    /// The event trigger component is added lazily on first access and then cached, so repeated
    /// reads never add a second one.
    /// </summary>
    private ObservableEventTrigger Trigger => trigger ?? (trigger = gameObject.AddComponent<ObservableEventTrigger>());

    // Start is called before the first frame update
    void Start()
    {
        Application.targetFrameRate = SettingsScriptableObject.Instance.Fps;

        playerTr = playerController.transform;
        // The character model is taken as the player's first child, so the player hierarchy must
        // keep it at index 0.
        characterTr = playerTr.GetChild(0);

        this.FixedUpdateAsObservable()
            .Subscribe(_ =>
            {
                var moveVector = Vector3.zero;

                // Later checks overwrite earlier ones, so when several arrows are held, Down wins
                // over Left, Left over Right, and Right over Up; the vectors are never summed.
                if (Input.GetKey(KeyCode.UpArrow))
                {
                    moveVector = playerTr.forward * SettingsScriptableObject.Instance.PlayerMoveSpeed;
                }
                if (Input.GetKey(KeyCode.RightArrow))
                {
                    moveVector = playerTr.right * SettingsScriptableObject.Instance.PlayerMoveSpeed;
                }
                if (Input.GetKey(KeyCode.LeftArrow))
                {
                    moveVector = -playerTr.right * SettingsScriptableObject.Instance.PlayerMoveSpeed;
                }
                if (Input.GetKey(KeyCode.DownArrow))
                {
                    moveVector = -playerTr.forward * SettingsScriptableObject.Instance.PlayerMoveSpeed;
                }

                Vector2 joyVector = joystick.Position;
                // Any non-zero joystick input overrides the keyboard result entirely.
                if (joyVector.sqrMagnitude > 0f)
                {
                    // The stick's x/y are mapped onto the ground plane and rotated by the camera
                    // rig's facing, so pushing up moves away from the camera.
                    moveVector = Quaternion.LookRotation(cameraRotationTr.forward) * new Vector3(joyVector.x, 0, joyVector.y) * SettingsScriptableObject.Instance.PlayerMoveSpeed;
                }

                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the speed is
                // treated as units per second.
                playerController.Move(moveVector * Time.deltaTime);
            });

        cameraController.Initialize(playerTr);

        carManager.Initialize(playerController);

        Trigger.OnPointerDownAsObservable()
            .Subscribe(pointerEventData =>
        {
            OnPressed();
        });
    }

    private void OnPressed()
    {
        // A single touch or mouse drag reads Input.mousePosition; otherwise the second finger,
        // touches[1], drives the aim.
        if (InputManager.IsSingleTap)
        {
            Vector3 previousTouchPos = Input.mousePosition;
            // Each step sends only the change since the previous step, then stores the current
            // position, so the aim moves by incremental deltas; the stream completes once the
            // single tap ends.
            this.FixedUpdateAsObservable()
                .TakeWhile(_ => InputManager.IsSingleTap)
                .Select(_ => new Vector2(Input.mousePosition.x - previousTouchPos.x, Input.mousePosition.y - previousTouchPos.y))
                .Subscribe(diff =>
                {
                    cameraController.MoveAim(diff.x, diff.y);
                    previousTouchPos = Input.mousePosition;
                },
                        () =>
                        {
                        });
        }
        else
        {
            // This branch assumes at least two touches are present at press time, and its stream
            // stops once InputManager no longer reports a double tap.
            Vector2 previousTouchPos = Input.touches[1].position;
            this.FixedUpdateAsObservable()
                .TakeWhile(_ => InputManager.IsDoubleTap)
                .Select(_ => new Vector2(Input.touches[1].position.x - previousTouchPos.x, Input.touches[1].position.y - previousTouchPos.y))
                .Subscribe(diff =>
                {
                    cameraController.MoveAim(diff.x, diff.y);
                    previousTouchPos = Input.touches[1].position;
                },
                        () =>
                        {
                        });
        }
    }
}
