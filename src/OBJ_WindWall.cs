/*
 * While switched on, pushes navigation agents in one of four directions and shows the wind with an
 * animator and particles. Init reads the on flag, visibility, push power and two sizes, then uses
 * the ObjItem angle to place and size a watch box beside the wall and to choose a push velocity.
 * Each frame in the On state, Update collects colliders inside that box and moves each
 * PolyNavAgent by velocity times frame time. On, Off, Active, Inactive and eDestroy all go through
 * SetLook, which sets visibility, animation and particles for a state.
 */
using UnityEngine;

public class OBJ_WindWall : GO_EventObj
{
	[SerializeField]
	private Animator thisAnim;

	[SerializeField]
	private ParticleSystem windParticle;

	[SerializeField]
	private ObjItem thisObjItem;

    /// <summary>
    /// The wall checks 3 collider slots per unit of rounded size, up to 30 slots.
    /// </summary>
    private const int _watchNtoCount = 3;
    private const int _watchNtoCountMax = 30;

    /// <summary>
    /// isOn remembers the requested on or off state, so Active can restore it after the wall has
    /// been hidden.
    /// </summary>
    private bool isOn = false;

    private Vector2 watchPos;
    private Vector2 watchSize;

    /// <summary>
    /// This buffer is allocated once for OverlapBoxNonAlloc, and its length limits how many
    /// colliders get pushed each frame.
    /// </summary>
    private Collider2D[] agentCols;
    private int watchCount = 0;

    private Vector2 velocity;
    /// <summary>
    /// Push speed is in units per second, and Init replaces it according to the power level.
    /// </summary>
    private float _force = 3.5f;

    public void Init(int _idx, bool _isActive, int _isOn, float _size, float _wSize,int _power)
	{
        oClass = ObjClass.WindWall;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0,HeroGrade.Normal);

		if (_isOn == 1)
        {
            isOn = true;
            eState = EventObjState.On;
        }
        else
        {
            isOn = false;
            eState = EventObjState.Off;
        }


        // A hidden wall keeps eState as Inactive while isOn still records the on flag for Active.
        if (!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
        else
        {
            SetState(eState);
        }

        // Power 1 gives a speed of 2.9 and power 2 gives 4; any other value gives 2.7.
        switch (_power)
        {
            case 1:
                _force = 2.9f;
                break;
            case 2:
                _force = 4f;
                break;
            default:
                _force = 2.7f;
                break;
        }

        var main = windParticle.main;

        // Particle lifetime grows by 0.2 seconds for each unit of size above 1 and never drops
        // below 0.1; size 3 gives 0.5 seconds.
        float lifeTimeV = 0.1f + 0.2f * (_size - 1f);
        if (lifeTimeV < 0.1f)
            lifeTimeV = 0.1f;

        main.startLifetime = lifeTimeV;

        // Angle 0 leaves the particles' start rotation unchanged.
        switch (thisObjItem.angle)
        {
            case 1:
                main.startRotation = 90f * Mathf.Deg2Rad;
                break;
            case 2:
                main.startRotation = 180f * Mathf.Deg2Rad;
                break;
            case 3:
                main.startRotation = 270f * Mathf.Deg2Rad;
                break;
        }

        var shapeModule = windParticle.shape;

        Vector3 v = shapeModule.box;
        v.x = _wSize + 0.2f;
        shapeModule.box = v;


        // Size 4 gives 12 slots, while size 11 would give 33 and is capped at 30.
        watchCount = _watchNtoCount * Mathf.RoundToInt(_size);
        if (watchCount > _watchNtoCountMax)
            watchCount = _watchNtoCountMax;

        // Angle 0 pushes down, 1 right, 2 up and 3 left. The box centre sits size/2 + 1 from the
        // wall, and the box is as long as size along the push and _wSize − 0.05 across it. For
        // angle 0 with size 4 at (0,0), the centre is (0,−3) and the box is (_wSize−0.05, 4).
        switch (thisObjItem.angle)
        {
            case 0:
                watchPos = new Vector2(thisTrans.position.x, thisTrans.position.y - (_size * 0.5f + 1f));
                watchSize = new Vector2(_wSize - 0.05f, 1f * _size);
                velocity = new Vector2(0f, -_force);
                break;
            case 1:
                watchPos = new Vector2(thisTrans.position.x + (_size * 0.5f + 1f), thisTrans.position.y);
                watchSize = new Vector2(1f * _size, _wSize - 0.05f);
                velocity = new Vector2(_force, 0f);
                break;
            case 2:
                watchPos = new Vector2(thisTrans.position.x, thisTrans.position.y + (_size * 0.5f + 1f));
                watchSize = new Vector2(_wSize - 0.05f, 1f * _size);
                velocity = new Vector2(0f, _force);
                break;
            case 3:
                watchPos = new Vector2(thisTrans.position.x - (_size * 0.5f + 1f), thisTrans.position.y);
                watchSize = new Vector2(1f * _size, _wSize - 0.05f);
                velocity = new Vector2(-_force, 0f);
                break;
        }

        // The buffer is created only after watchCount has been capped.
        agentCols = new Collider2D[watchCount];
    }

    /// <summary>
    /// Enabling the object plays the animation and particles again for the stored state.
    /// </summary>
    private void OnEnable() {
        SetLook(eState);
    }

    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            case EventObjState.On:
                thisGobj.SetActive(true);
                thisAnim.Play(AnimHash.Play, 0, 0f);
                windParticle.Play();
                break;
            case EventObjState.Off:
                thisGobj.SetActive(true);
                thisAnim.Play(AnimHash.Idle, 0, 0f);
                windParticle.Stop();
                break;
            case EventObjState.Active:
                thisGobj.SetActive(true);
                thisAnim.Play(AnimHash.Idle, 0, 0f);
                windParticle.Stop();
                break;
            case EventObjState.Inactive:
				thisGobj.SetActive(false);
				break;
			case EventObjState.Destroy:
                thisGobj.SetActive(false);
                break;
        }
    }


    private void Update()
    {
        // Only the On state pushes; Off, Active and hidden states skip the box check.
        if (eState != EventObjState.On)
            return;

        int count = Physics2D.OverlapBoxNonAlloc(watchPos, watchSize, 0f, agentCols, LayerMasks.Weight_All);

        for (int i = 0; i < count; i++)
        {
            // Colliders that have no PolyNavAgent are ignored inside SetForceAgent.
            SetForceAgent(agentCols[i].GetComponent<PolyNavAgent>());
        }
    }

    void SetForceAgent(PolyNavAgent agent)
    {
        if (agent == null)
            return;

        // The agent's position is moved directly, scaled by frame time; at force 4 and 60 fps it
        // moves about 0.067 units per frame, and z is kept.
        Vector2 v = velocity * Time.deltaTime;
        agent.transform.position = new Vector3(agent.transform.position.x + v.x,agent.transform.position.y + v.y, agent.transform.position.z);
    }

    public override void On()
    {
        isOn = true;
        SetLook(EventObjState.On);
    }

    public override void Off()
    {
        isOn = false;
        SetLook(EventObjState.Off);
    }


    public override void Active()
    {
        // The wall returns to On or Off according to the last requested state.
        if (isOn)
        {
            eState = EventObjState.On;
        }
        else
        {
            eState = EventObjState.Off;
        }
        SetLook(eState);
    }

    public override void Inactive()
    {
        SetLook(EventObjState.Inactive);
    }

    public override void eDestroy()
    {
        SetLook(EventObjState.Destroy);
    }
}
