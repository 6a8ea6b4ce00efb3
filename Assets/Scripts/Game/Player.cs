/*
 * Player is a GameActor that observes events from its own SEventGenerator and holds the shared
 * logic for a controllable character, while PlayerData keeps the player tuning values in static
 * fields filled by ReadData from a settings Hashtable. The constructor takes its starting and
 * maximum health from PlayerData.health, so ReadData has to run first or both are 0. It then calls
 * the virtual hooks InitCharacterStates, CreateCharacter and InitAnimationStates, enters
 * ST_NORMAL, and divides the screen into touch regions that stand in for keys. Each Update
 * advances events, applies regeneration, polls controls and then runs the base update.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using Obnotia.Core;
using Obnotia.Utils;

namespace Game
{
public class Player: GameActor, SIEventObserver
{
	/// <summary>
	/// State ids for GotoState, used next to inherited states such as ST_NORMAL.
	/// </summary>
	protected const int ST_ATTACK_LEFT = 50;
	protected const int ST_ATTACK_CENTER = 51;
	protected const int ST_ATTACK_RIGHT = 52;
	protected const int ST_STEP_RIGHT = 53;
	protected const int ST_STEP_LEFT = 54;
	protected const int ST_DIZZY = 56;
	protected const int ST_LEFT = 57;
	protected const int ST_RIGHT = 58;
	protected const int ST_DEFEAT = 59;
	protected const int ST_WIN = 60;

	public bool isInvulnerable = false;
	
	// Level
	protected Level m_level			= null;
	
	// Events
	protected SEventGenerator	m_events			= null;
	
	// Health
	protected float m_initHealth 					= 0f;
	/// <summary>
	/// Health added per unit of dt in Update; a value of 0 or below turns regeneration off.
	/// </summary>
	protected float m_healthRegeneration			= 0f;
	
	// Damage
	protected float m_damageFactor					= 1f;
	
	/// <summary>
	/// Screen cells that act as keys for CheckTouchBoundaries; the constructor fills them in.
	/// </summary>
	private Rect m_boundsKeyLeft					= new Rect();
	private Rect m_boundsKeyRight					= new Rect();
	private Rect m_boundsKeyDown					= new Rect();
	private Rect m_boundsKeyUp						= new Rect();
	private Rect m_boundsKeySpace					= new Rect();
	private Rect m_boundsKeyX						= new Rect();
	private Rect m_boundsKeyW						= new Rect();
	
	
	//==========================================================
	// PUBLIC
	//==========================================================
	public Player(GameDemo game, Level level, Vector3 position, Quaternion rotation): base(game, position.x, position.y, position.z, "")
	{
		m_game 				= game;
		m_typeActor			= GameDemo.TYPE_OBJ_PLAYER;
		// m_initHealth is the upper limit that SetHealth clamps to.
		m_initHealth		= PlayerData.health;
		
		m_level				= level;
		// The generator is given this Player, which implements SIEventObserver.
		m_events			= new SEventGenerator(this);
		
		m_healthRegeneration	= 0f;
		
		m_damageFactor			= 1f;
		
		// Health is set before the character is created and before the HUD is set to 1.
		InitCharacterStates();
		CreateCharacter(position, rotation);
		
		m_game.hud.SetPlayerHealth(1f, false);
		
		InitAnimationStates();
		GotoState(ST_NORMAL);
		
		// Screen.width/3 uses integer division: 1000/3 gives 333. Unity touch positions start at
		// the bottom-left, so y=0 is the bottom row. At 1920x1080 the cells are 640x360: Space is
		// bottom-left, Down bottom-middle, Left, X and Right fill the middle row, and Up and W sit
		// top-left and top-right.
		float w  = Screen.width/3;
		float h  = Screen.height/3;
		m_boundsKeyUp		= new Rect(0f, 2f * h, w, h);
		m_boundsKeyLeft		= new Rect(0f, h, w, h);
		m_boundsKeyX		= new Rect(w, h, w, h);
		m_boundsKeyRight	= new Rect(2f * w, h, w, h);
		m_boundsKeySpace	= new Rect(0f, 0f, w, h);
		m_boundsKeyDown		= new Rect(w, 0f, w, h);
		m_boundsKeyW		= new Rect(2f * w, 2f * h, w, h);
	}
	
	public virtual void SetHealth(float health)
	{
		// Clamps to the range 0 to m_initHealth: with a maximum of 100, SetHealth(120) gives 100
		// and SetHealth(-5) gives 0.
		m_health = Mathf.Min(Mathf.Max(0f, health), m_initHealth);
	}
	
	public float GetHealth()
	{
		return m_health;
	}
	
	
	//==========================================================
	// PROTECTED
	//==========================================================
	
	// CHARACTER: STATES ========================================
	protected virtual void InitCharacterStates()
	{
		// Reads the same value as m_initHealth, so the player starts at full health.
		m_health 				= PlayerData.health;
	}

	// ANIMATIONS ==============================================
	protected virtual void InitAnimationStates()
	{
		
	}

	// CHARACTER: CREATE ========================================
	protected virtual void CreateCharacter(Vector3 position, Quaternion rotation)
	{
		
	}
	
	// CALLBACK: END ANIMATION ================================
	protected override void OnEndAnimation()
	{
	}
	
	// IO ================================================
	protected bool CheckTouchBoundaries(KeyCode key)
	{
		// Without a touch, every key reports false. Keys with no mapped cell fall through to the
		// default case.
		if (Input.touchCount == 0) return false;
		
		Rect boundary;
		switch (key) 
		{
			case KeyCode.DownArrow:	
				boundary = m_boundsKeyDown;
				break;
				
			case KeyCode.UpArrow:	
				boundary = m_boundsKeyUp;
				break;
				
			case KeyCode.LeftArrow:	
				boundary = m_boundsKeyLeft;
				break;
				
			case KeyCode.RightArrow:
				boundary = m_boundsKeyRight;
				break;
				
			case KeyCode.X:
				boundary = m_boundsKeyX;
				break;
				
			case KeyCode.Space:
				boundary = m_boundsKeySpace;
				break;
				
			case KeyCode.W:
				boundary = m_boundsKeyW;
				break;

			default:
				return		false;
		}
		
		// Only the first touch counts, so a second finger on another cell is ignored.
		Vector2 pos = Input.GetTouch(0).position;
		
		return	boundary.Contains(pos);
	}

	// LOGIC: CONTROLS =============================================
	protected virtual void CheckControls()
	{
		
	}
	
	protected virtual void OnAttack()
	{
	}
	// EVENT OBSERVER ==============================================
	public virtual void OnEvent(int idEvent, params object[] eventParams)
	{
	}

	public virtual void OnEventProgress(int idEvent, float time, float totalTime)
	{
		
	}
	
	// UPDATE ======================================================
	public override void Update(float dt)
	{
		// Events are advanced before health and controls so that callbacks fired this frame are
		// already applied.
		m_events.Update(dt);
		
		// Regeneration
		if (m_healthRegeneration > 0f)
			SetHealth(m_health + (dt * m_healthRegeneration));

		CheckControls();

		// The base update runs last, after controls have had a chance to change state.
		base.Update(dt);
	}

	// DESTROY =====================================================
	public override void Free()
	{
		m_events.Free();
		// After Free, calling Update would throw, because m_events is null.
		m_events = null;
		
		base.Free();
	}
}

/// <summary>
/// All tuning lives in static fields shared by every Player. The instance constructor stores
/// nothing, and the values stay 0 until ReadData runs.
/// </summary>
public class PlayerData
{
	private static float	m_health						= 0f;
	
	private static float	m_tiltSpeed						= 0f;
	
	private static float	m_tiltMaxAngle					= 0f;
	
	private static float	m_floatingAmplitude				= 0f;
	
	private static float	m_floatingAngleSpeed			= 0f;
	
	private static float	m_speedFactor					= 0f;
	
	private static float	m_dashDistance					= 0f;
	
	private static float	m_dashMinDistance				= 0f;
	
	private static float	m_dashFactorSpeed				= 0f;
	
	private static float	m_dashCoolDownTime				= 0f;
	
	private static float	m_frenzyExplotionRatio					= 0f;
	
	private static Vector3	m_offsetArmRight				= new Vector3();
	
	private static Vector3	m_offsetArmLeft					= new Vector3();

	// collision
	private static Rect		m_collisionBody				= new Rect();
	
	//==========================================================
	// STATIC GET/SET
	//==========================================================
	public static float health
	{
		get { return m_health;								}
	}
	
	public static float tiltSpeed
	{
		get { return m_tiltSpeed;							}
	}
	
	public static float tiltMaxAngle
	{
		get { return m_tiltMaxAngle;						}
	}	
	
	public static float floatingAmplitude
	{
		get { return m_floatingAmplitude;					}
	}
	
	public static float floatingAngleSpeed
	{
		get { return m_floatingAngleSpeed;					}
	}	
	
	public static float speedFactor
	{
		get { return m_speedFactor;							}
	}
	
	public static float dashDistance
	{
		get { return m_dashDistance;						}
	}
	
	public static float dashMinDistance
	{
		get { return m_dashMinDistance;						}
	}
	
	public static float dashFactorSpeed
	{
		get { return m_dashFactorSpeed;						}
	}
	
	public static float dashCoolDownTime
	{
		get { return m_dashCoolDownTime;					}
	}
	
	public static float frenzyExplotionRatio
	{
		get { return m_frenzyExplotionRatio;					}
	}
	
	public static Vector3 offsetArmRight
	{
		get { return m_offsetArmRight;						}
	}
	
	public static Vector3 offsetArmLeft
	{
		get { return m_offsetArmLeft;						}
	}
	
	public static float collisionBodyWidth
	{
		get { return m_collisionBody.width;				}
	}
	
	/// <summary>
	/// The Rect's height field holds the depth value read from settings.
	/// </summary>
	public static float collisionBodyDepth
	{
		get { return m_collisionBody.height;			}
	}

	//==========================================================
	// CONSTRUCTOR
	//==========================================================
	public PlayerData(Hashtable data, Hashtable entry)
	{
	}
	
	public static void ReadData(Hashtable data, Hashtable settings)
	{
		m_health								= SCommon.GetFloat(settings, "playerHealth");
	
		m_tiltSpeed								= SCommon.GetFloat(settings, "playerTiltSpeed");
	
		m_tiltMaxAngle							= SCommon.GetFloat(settings, "playerTiltMaxAngle");
	
		m_floatingAmplitude						= SCommon.GetFloat(settings, "playerFloatingAmplitude");
	
		m_floatingAngleSpeed					= SCommon.GetFloat(settings, "playerFloatingAngleSpeed");
	
		// Fixed at 1.5 and not read from settings.
		m_speedFactor							= 1.5f;
	
		m_collisionBody = new Rect(0f, 0f,
										SCommon.GetFloat(settings, "collisionBodyWidth"),
										SCommon.GetFloat(settings, "collisionBodyDepth"));
		
		// This factor scales the dash distances, the frenzy ratio and the arm offsets, but not
		// tilt, floating or collision values.
		float scaleDistanceFactor 				= SCommon.GetFloat(settings, "bonusFactorDistance");
		
		m_dashDistance							= SCommon.GetFloat(settings, "playerDashDistance") * scaleDistanceFactor;
	
		m_dashMinDistance						= SCommon.GetFloat(settings, "playerDashMinDistance") * scaleDistanceFactor;
	
		m_dashFactorSpeed						= SCommon.GetFloat(settings, "playerDashFactorSpeed");
		
		// The value is multiplied by 1000, so 0.5 in settings becomes 500.
		m_dashCoolDownTime						= SCommon.GetFloat(settings, "playerDashCoolDownTime") * 1000f;
	
		m_frenzyExplotionRatio							= SCommon.GetFloat(settings, "playerFrenzyExplotionRatio") * scaleDistanceFactor;

		
		// Expects a string of the form "x;y;z". With fewer than three parts, the previous offset
		// is kept, and parts after the third are ignored. With a factor of 2, "0.2;1;0" becomes
		// (0.4, 2, 0).
		string offsetArms						= SCommon.GetString(settings, "playerOffsetArmLeft");
		string[] offsetArmsSplitted 			= offsetArms.Split(';');
		
		if(offsetArmsSplitted.Length>=3)
		{
			// InvariantCulture makes '.' the decimal separator whatever the device locale is. A
			// part that is not numeric makes Convert.ToSingle throw a FormatException. Set changes
			// the static field directly because it is a field, not a property.
			m_offsetArmLeft.Set(Convert.ToSingle(offsetArmsSplitted[0], CultureInfo.InvariantCulture) * scaleDistanceFactor,
								Convert.ToSingle(offsetArmsSplitted[1], CultureInfo.InvariantCulture) * scaleDistanceFactor,
								Convert.ToSingle(offsetArmsSplitted[2], CultureInfo.InvariantCulture) * scaleDistanceFactor);
			
		}
		
		// The right arm follows the same parsing rules, so a malformed left entry does not stop
		// the right one from loading.
		offsetArms							= SCommon.GetString(settings, "playerOffsetArmRight");
		offsetArmsSplitted 					= offsetArms.Split(';');
		
		if(offsetArmsSplitted.Length>=3)
		{
			m_offsetArmRight.Set(Convert.ToSingle(offsetArmsSplitted[0], CultureInfo.InvariantCulture) * scaleDistanceFactor,
								Convert.ToSingle(offsetArmsSplitted[1], CultureInfo.InvariantCulture) * scaleDistanceFactor,
								Convert.ToSingle(offsetArmsSplitted[2], CultureInfo.InvariantCulture) * scaleDistanceFactor);
			
		}
	}
}

}
