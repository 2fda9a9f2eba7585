/*
 * Drives one pooled structure piece from activation to recycling. Init must run first: it caches
 * the transform, the managers and the camera, detects credits mode by looking for a CreditsManager
 * object, and ends hidden. Activate then places the piece on x by its type and sets its rise
 * state. Each Update moves local z along approachCurve and eases local y from riseStartY to 0,
 * spinning the piece when it is a rotating type. Once the piece is 500 units behind the camera,
 * ReturnObject hands it back to the pool that matches its type.
 */
#region Using Directives

using UnityEngine;

#endregion

public class StructureScript : MonoBehaviour
{
    #region UI References
    /// <summary>
    /// Sampled with the accumulated m_CurveTime to give the piece's local z each frame.
    /// </summary>
    [SerializeField]
    private AnimationCurve approachCurve;
    #endregion

    #region Member Data
    [SerializeField]
    private EStructureType m_PieceType;

    /// <summary>
    /// Length of the rise in timer units; UpdatePosition divides by it, so it must be greater than
    /// zero.
    /// </summary>
    [SerializeField]
    private float riseTime;

    /// <summary>
    /// Local y the piece starts at on activation, lerped down to 0 over riseTime.
    /// </summary>
    [SerializeField]
    private float riseStartY;

    /// <summary>
    /// Size of the x offset for side pieces; left pieces use the negative value.
    /// </summary>
    [SerializeField]
    private float sidePosX;

    // Managers
    private StructureManager m_StructureManager;
    private PrefabStructures m_PrefabStructures;

    // Used for the Credits Scene
    private CreditsManager m_CreditsManager;

    // Movement data
    private Transform m_SceneCameraTransform;
    /// <summary>
    /// Cached so the per-frame updates avoid repeated transform lookups; Activate fills it again if
    /// Init has not run.
    /// </summary>
    private Transform m_MyTransform;
    /// <summary>
    /// Curve actually sampled for z; it is always set to approachCurve when the piece is
    /// positioned.
    /// </summary>
    private AnimationCurve m_SelectedCurveZ;
    /// <summary>
    /// Input time for the z curve, reset to 0 on each activation and grown by tunnel speed each
    /// frame.
    /// </summary>
    private float m_CurveTime;
    /// <summary>
    /// Z offset from the camera at or below which the piece is recycled.
    /// </summary>
    private float m_BottomDestroyPosZ;

    /// <summary>
    /// Reused scratch vector for building positions without allocating a new one each time.
    /// </summary>
    private Vector3 m_TempVector;

    // Rotating Structure
    private Vector3 m_Rotation;

    // Structure Rise
    private Vector3 m_TranslationStart;
    /// <summary>
    /// Rise runs from m_TranslationStart (y = riseStartY) to m_TranslationGoal (y = 0); only the y
    /// component is ever applied.
    /// </summary>
    private Vector3 m_TranslationGoal;
    private Vector3 m_TranslationCurrent;
    /// <summary>
    /// Progress of the rise, clamped to riseTime.
    /// </summary>
    private float m_TranslationTimer;

    // Credits Scene Flag
    private bool m_Credits;

    // The layer id saved
    private int m_Layer;
    #endregion

    #region Getter / Setter
    /// <summary>
    /// Write-only; set it before Activate, because positioning, rotation and pooling all branch on
    /// the type.
    /// </summary>
    public EStructureType PieceType
    {
        set { m_PieceType = value; }
    }
    #endregion

    #region MonoBehaviour Methods
    public void Init()
    {
        // Kept so Activate can restore the real layer after Hide switched to the hidden layer.
        m_Layer = gameObject.layer;

        m_Credits = false;
        // Credits mode is chosen only by whether this object exists in the scene; it selects the
        // camera and the speed source.
        GameObject creditsManagerObj = GameObject.Find("CreditsManager");

        // Needed because we need to ensure that the strutures in the game
        // do not crash when they cna't find the CreditsManager
        if (creditsManagerObj != null)
        {
            m_CreditsManager = creditsManagerObj.GetComponent<CreditsManager>();
            m_Credits = true;
        }

        m_MyTransform = gameObject.transform;
        m_TempVector = Vector3.zero;
        // Both the StructureManager and Structures objects must exist; the chained GetComponent
        // calls are not null-checked.
        m_StructureManager = GameObject.Find("StructureManager").GetComponent<StructureManager>();
        m_PrefabStructures = GameObject.Find("Structures").GetComponent<PrefabStructures>();
        if (m_Credits)
        {
            m_SceneCameraTransform = m_CreditsManager.TunnelCamera.transform;
        }
        else
        {
            m_SceneCameraTransform = GameObject.Find("CameraScene").transform;
        }
        // Pieces start inactive and off-screen until Activate is called.
        Hide();
    }

    private void Update()
    {
        if (!CanUpdate())
        {
            return;
        }

        // Curves write local z and position writes local y, and each keeps the other's component,
        // so both can run in the same frame.
        UpdateCurves();
        UpdatePosition();
        UpdateRotation();

        // Recycled once its z is 500 or more units behind the camera's z.
        if (m_MyTransform.position.z <= m_SceneCameraTransform.position.z + m_BottomDestroyPosZ)
        {
            ReturnObject();
        }
    }
    #endregion

    #region Activate / Return
    public void Activate()
    {
        // Restarts the approach curve from its beginning for this activation.
        m_CurveTime = 0;

        if (!m_MyTransform)
        {
            m_MyTransform = gameObject.transform;
        }

        SetScreenDestroyLines();
        SetStartingPosition();
        SetStartingRotation();

        // Raising from ground
        m_TranslationStart = Vector3.zero;
        m_TranslationGoal = Vector3.zero;
        m_TranslationStart.y = riseStartY;
        m_TranslationGoal.y = 0f;
        m_TranslationTimer = 0f;

        // With advance false, the piece is placed at curve time 0 and at riseStartY before its
        // first visible frame, without moving time forward.
        UpdateCurves(false);
        UpdatePosition(false);

        enabled = true;
        gameObject.SetActive(true);

        // Allow Structure to be used again (this essentially restores what Hide
        // does, but we can't use Hide to set 100% everything up in order to
        // allow alpha to change as the structure rises.)
        gameObject.layer = m_Layer;
        gameObject.SetActive(true);
    }

    private void SetScreenDestroyLines()
    {
        // Fixed distance behind the camera at which pieces are recycled.
        m_BottomDestroyPosZ = -500.0f;
    }

    private void SetStartingPosition()
    {
        float x = 0.0f;
        float y = 0.0f;
        float z = 0.0f;

        // CenterStructure and any other type match no case and keep x at 0.
        switch (m_PieceType)
        {
            case EStructureType.LeftSideStructure:
                x = -this.sidePosX;
                break;

            case EStructureType.RightSideStructure:
                x = this.sidePosX;
                break;

            case EStructureType.SideStructure:
            case EStructureType.SideStructureRotating:
                // Random.Range with ints excludes the max, so this yields 1 or 2, each half the
                // time.
                if (Random.Range(1, 3) == 1)
                {
                    x = -this.sidePosX;
                }
                else
                {
                    x = this.sidePosX;
                }
                break;
        }

        m_SelectedCurveZ = approachCurve;

        m_TempVector.x = x;
        m_TempVector.y = y;
        m_TempVector.z = z;

        // Sets the world position; later updates change only localPosition.
        m_MyTransform.position = m_TempVector;
    }

    private void SetStartingRotation()
    {
        // m_Rotation is reset only for this type; UpdateRotation also reads it only for this type.
        if (m_PieceType == EStructureType.SideStructureRotating)
        {
            m_Rotation = Vector3.zero;

            // Multiplied by deltaTime in UpdateRotation, so the spin is 3.5 degrees per second
            // about y, with a random sign.
            float rotationAmount = 3.5f;

            switch (Random.Range(1, 3))
            {
                case 1:
                    {
                        m_Rotation.y = rotationAmount;
                    }
                    break;

                case 2:
                    {
                        m_Rotation.y = -rotationAmount;
                    }
                    break;
            }
        }
    }
    #endregion

    #region Update Methods
    private void UpdateCurves()
    {
        UpdateCurves(true);
    }

    private void UpdateCurves(bool advance)
    {
        if (advance)
        {
            float speedPercentage = 1.0f;
            if (m_Credits)
            {
                speedPercentage = Tuner.CreditsTunnelSpeed;
            }
            else
            {
                speedPercentage = Game.SpeedManager.SpeedPercentage;
            }

            // For example, a multiplier of 1 and speed 0.5 at 60 frames per second add about
            // 0.0083 to the curve time each frame.
            m_CurveTime += Tuner.TunnelSpeedMultiplier * (Time.deltaTime * speedPercentage);
        }

        Vector3 localPosition = m_MyTransform.localPosition;

        // With no curve, z is left unchanged.
        if (m_SelectedCurveZ != null)
        {
            localPosition.z = m_SelectedCurveZ.Evaluate(m_CurveTime);
        }

        m_MyTransform.localPosition = localPosition;
    }

    private void UpdateRotation()
    {
        if (m_PieceType == EStructureType.SideStructureRotating)
        {
            m_MyTransform.Rotate(Vector3.right, Time.deltaTime * m_Rotation.x);
            m_MyTransform.Rotate(Vector3.up, Time.deltaTime * m_Rotation.y);
            m_MyTransform.Rotate(Vector3.forward, Time.deltaTime * m_Rotation.z);
        }
    }

    private void UpdatePosition()
    {
        UpdatePosition(true);
    }

    private void UpdatePosition(bool advance)
    {
        if (advance)
        {
            // Eases out: the timer grows more slowly as it nears riseTime. With riseTime 2 and
            // timer 1, lerpAmount is 0.5, so the rise moves at half rate.
            float lerpAmount = 1.0f - m_TranslationTimer / this.riseTime;

            // The floor of 0.01 keeps the timer advancing, so the rise always reaches its end.
            if (lerpAmount < 0.01f)
            {
                lerpAmount = 0.01f;
            }

            float speedPercentage = 1.0f;
            if (m_Credits)
            {
                speedPercentage = Tuner.CreditsTunnelSpeed;
            }
            else
            {
                speedPercentage = Game.SpeedManager.SpeedPercentage;
            }

            m_TranslationTimer += Tuner.TunnelSpeedMultiplier * (Time.deltaTime * lerpAmount * speedPercentage);

            // Clamped so the Lerp fraction never goes past 1 and y settles exactly at 0.
            if (m_TranslationTimer > this.riseTime)
            {
                m_TranslationTimer = this.riseTime;
            }
        }

        // Gives y = riseStartY * (1 - timer / riseTime); for example, riseStartY -10 at half time
        // gives -5.
        m_TranslationCurrent = Vector3.Lerp(m_TranslationStart, m_TranslationGoal, m_TranslationTimer / this.riseTime);

        m_TempVector = m_MyTransform.localPosition;
        m_TempVector.y = m_TranslationCurrent.y;

        m_MyTransform.localPosition = m_TempVector;
    }
    #endregion

    #region Utility Methods
    public void ReturnObject()
    {
        // Hides first so the piece stops colliding and updating before it is handed back to a
        // pool.
        Hide();

        m_StructureManager.RemoveActiveStructure(this);

        // Each type goes back to the pool it came from; a type with no case is only hidden and
        // removed from the active list.
        switch (m_PieceType)
        {
            case EStructureType.CenterStructure:
            case EStructureType.SideStructure:
            case EStructureType.SideStructureRotating:
                {
                    m_PrefabStructures.ReturnStructure(gameObject);
                }
                break;

            case EStructureType.LeftSideStructure:
                {
                    m_PrefabStructures.ReturnLeftStructure(gameObject);
                }
                break;

            case EStructureType.RightSideStructure:
                {
                    m_PrefabStructures.ReturnRightStructure(gameObject);
                }
                break;
        }
    }

    private void Hide()
    {
        // Parks the piece at (10000, 0, 10000), far from play.
        m_MyTransform.position = Vector3.zero;
        m_MyTransform.position += Vector3.right * 10000;
        m_MyTransform.position += Vector3.forward * 10000;

        // Structures shouldn't collide when they're hidden
        // They erroneously collided when players ran into one immediately after being spawned
        gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
        gameObject.SetActive(false);
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// In credits mode the Game checks are skipped, so credits pieces move even without a level or
    /// while the game is paused.
    /// </summary>
    private bool CanUpdate()
    {
        if (!m_Credits)
        {
            if (Game.Instance == null || Game.Level == null)
            {
                return false;
            }
        }

        if (!m_Credits && Game.Paused)
        {
            return false;
        }

        return true;
    }
    #endregion
}
