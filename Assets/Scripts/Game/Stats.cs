/*
 * Keeps the game's persistent progress in one shared instance: integer registers and tutorial
 * flags, each mirrored to SStorage under its own key. Create builds the instance once.
 * Construction loads stored values only if the stored data version equals DATA_VERSION; otherwise
 * storage is wiped and stamped with the current version. Setters write memory and storage
 * together, while getters read memory only and answer 0 or false for out-of-range ids.
 */
using UnityEngine;
using Obnotia.Core;
using Obnotia.Modules;
using Obnotia.Utils;

namespace Game
{
public class Stats
{
    public const int BOSS_STATE_INACTIVE = 0;
    public const int BOSS_STATE_TO_FIRST_BOSS = 1;
    public const int BOSS_STATE_FIRST_BOSS_ACTIVE = 2;
    public const int BOSS_STATE_FIRST_BOSS_DEFEATED = 3;
    public const int BOSS_STATE_TO_SECOND_BOSS = 4;
    public const int BOSS_STATE_SECOND_BOSS_ACTIVE = 5;
    public const int BOSS_STATE_FULL_DEFEAT_ONCE = 6;

    //registers
    public const int REG_MAX_LEVEL_PLAYED = 0;
    /// <summary>
    /// Register indices; TOTAL_REGISTERS must stay one past the highest, since it sizes the array
    /// and bounds validation.
    /// </summary>
    public const int REG_TUTORIAL = 1;
    public const int REG_UPGRADE_POINTS = 2;
    public const int REG_SPEED_UPGRADES = 3;
    public const int REG_STRENGTH_UPGRADES = 4;
    public const int REG_DEFENSE_UPGRADES = 5;
    public const int REG_POWERUP_UPGRADE_1 = 6;
    public const int REG_POWERUP_UPGRADE_2 = 7;
    public const int REG_POWERUP_UPGRADE_3 = 8;
    public const int REG_POWERUP_UPGRADE_4 = 9;
    public const int REG_ACHIEVEMENT_OBTAINED = 10;
    public const int REG_ACHIEVEMENT_COUNTER_1 = 11;
    public const int REG_ACHIEVEMENT_COUNTER_2 = 12;
    public const int REG_ACHIEVEMENT_COUNTER_3 = 13;
    public const int REG_ACHIEVEMENT_COUNTER_4 = 14;
    public const int REG_ACHIEVEMENT_COUNTER_5 = 15;
    public const int REG_ACHIEVEMENT_COUNTER_6 = 16;
    public const int REG_ACHIEVEMENT_COUNTER_7 = 17;
    public const int REG_ACHIEVEMENT_COUNTER_8 = 18;
    public const int REG_ACHIEVEMENT_COUNTER_9 = 19;
    public const int REG_ACHIEVEMENT_COUNTER_10 = 20;
    public const int REG_RECORD_COUNTER_STAR = 21;
    public const int REG_ENEMIES_DESTROYED = 22;

    public const int REG_PUZZLE_PIECES = 23;
    public const int REG_CURRENT_PIECE = 24;
    public const int REG_CURRENT_PIECE_PUZZLE2 = 25;



    public const int REG_PIECES_TO_SHOW = 26;
    public const int REG_CURRENT_PIECE_COUNTER = 27;

    public const int REG_OBJECTIVES_UNLOCKED = 28;

    public const int REG_FIRST_GAME_EVER = 29;

    public const int REG_BOSS_STATE = 30;
    public const int REG_BOSS_COUNT = 31;
    public const int TOTAL_REGISTERS = 32;

    /// <summary>
    /// Stored under STRKEY_STATS; changing it makes the next load discard all saved data.
    /// </summary>
    public const int DATA_VERSION = 20;


    /// <summary>
    /// Registers are saved as S_gR_&lt;index&gt; and tutorials as S_t_&lt;id&gt;; the version lives
    /// under the bare stats key.
    /// </summary>
    private const string STRKEY_STATS = "S_d";
    private const string STRKEY_REGISTERS = "S_gR";
    private const string STRKEY_UPGRADES = "S_u";
    private const string STRKEY_TUTORIALS = "S_t";

    private static Stats m_instance = null;

    /// <summary>
    /// Register values by index, zero unless loaded or set.
    /// </summary>
    protected int[] m_globalRegisters = null;
    /// <summary>
    /// Tutorial flags: slot id-1 holds tutorial id, with 1 meaning saved.
    /// </summary>
    protected int[] m_tutorials = null;


    public static Stats instance { get { return m_instance; } }



    private Stats( )
    {
       

        // set registers
        m_globalRegisters= new int[ TOTAL_REGISTERS ];
        for (int i = 0; i < TOTAL_REGISTERS; ++i)
        {
            m_globalRegisters[ i ] = 0;
        }

        // set tutorials
        m_tutorials = new int[GameDemo.TOTAL_TUTORIALS];
        for (int i = (GameDemo.TOTAL_TUTORIALS - 1); i >= 0; --i)
        {
            m_tutorials[i] = 0;
        }

        // Loading runs after both arrays are zeroed, so a rejected version leaves every value at
        // 0.
        LoadData();
    }



    /**
     * Creates instace if not
     **/
    public static Stats Create()
    {
        // Later calls return the existing instance; after Free a new one is built and reloads from
        // storage.
        if (m_instance == null)
        {
            m_instance = new Stats();
        }
        return m_instance;
    }


    /**
     * =========== GLOBAL REGISTERS
     **/
    public bool SetRegister(int register, int value )
    {
        if (ValidateRegisterIndex(register ) == true )
        {
            m_globalRegisters[ register ] = value;
            // Saved immediately, so each call costs one storage write.
            SStorage.SaveInt(STRKEY_REGISTERS + "_" + register, value );

            return true;
        }
        else
        {
            // Invalid index: nothing is stored, an error is logged and false is returned.
            SApplication.Error("Stats::SetGlobalRegister() - Invalid global register: '" + register + "'");
            return false;
        }

    }



    public int GetRegister(int register)
    {
        if (ValidateRegisterIndex(register) == true)
        {
            return m_globalRegisters[register];
        }
        else
        {
            // Out-of-range reads fall back to 0 without logging.
            return 0;
        }
    }



    /**
     * =========== TUTORIALS
     **/
    public void SaveTutorial(int idTutorial)
    {
        // Tutorial ids are 1-based: id 1 maps to slot 0 and id TOTAL_TUTORIALS to the last slot.
        // Id 0 and larger ids are ignored.
        if (idTutorial > 0 && idTutorial <= GameDemo.TOTAL_TUTORIALS)
        {
            m_tutorials[idTutorial-1] = 1;
            SStorage.SaveInt(STRKEY_TUTORIALS + "_" + idTutorial, 1);
        }
    }


    /**
     * Try to read tutorial Status
     **/
    public bool GetTutorial(int idTutorial)
    {

        // The range check runs first, so a bad id yields false without indexing the array.
        return ((idTutorial > 0 && idTutorial <= GameDemo.TOTAL_TUTORIALS) && (m_tutorials[idTutorial - 1] == 1 ) );
    }

    /**
     * Reset data vars
     **/
    public void CleanData()
    {

        //registers
        for (int i = 0; i < TOTAL_REGISTERS; ++i)
        {
            m_globalRegisters[ i ] = 0;
        }

        //tutorials
        for (int i = (GameDemo.TOTAL_TUTORIALS - 1); i >= 0; --i)
        {
            m_tutorials[i] = 0;
        }

        // Storage is wiped and the version restamped, so the next LoadData accepts it instead of
        // treating it as incompatible.
        SStorage.Clear();
        SStorage.SaveInt(STRKEY_STATS, DATA_VERSION);
    }


    private void LoadData()
    {
        // A missing version reads as -1. A fresh install therefore takes the mismatch path, clears
        // storage, stores 20 and keeps all defaults.
        int dataVer = SStorage.LoadInt(STRKEY_STATS, -1);
        if (dataVer != DATA_VERSION)
        {
            SApplication.Warn("Stats::LoadData() - incomplatible version: '" + dataVer + "'");

            SStorage.Clear();
            SStorage.SaveInt(STRKEY_STATS, DATA_VERSION);
            return;
        }

        //registers                       
        for (int i = 0; i < TOTAL_REGISTERS; ++i)
        {
            // Missing keys load as 0.
            m_globalRegisters[i] = SStorage.LoadInt(STRKEY_REGISTERS + "_" + i, 0 );
        }
        

        // tutorials
        for (int i = (GameDemo.TOTAL_TUTORIALS - 1); i >= 0; --i)
        {
           
            // Keys use the 1-based id (slot i reads S_t_<i+1>), matching SaveTutorial.
            m_tutorials[ i ] = SStorage.LoadInt( STRKEY_TUTORIALS + "_" + (i+1), 0 );

        }

    }

  

    private bool ValidateRegisterIndex( int index )
    {
        return (index >= 0 && index < TOTAL_REGISTERS);
    }

   


    /**
     * Release content and self dispose
     **/
    public void Free()
    {
        // Clearing m_instance lets the next Create build a fresh instance.
        m_globalRegisters = null;
        m_instance = null;
    }


}

}
