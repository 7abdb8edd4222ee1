/*
 * A debug overlay for tuning the game while it runs. Awake writes the save version into
 * PlayerPrefs, OnEnable starts an FPS sampler, and OnGUI draws the FPS label. Once the overlay is
 * unlocked, OnGUI also draws buttons that grant 100 coins or gems and a panel of text fields that
 * edit CommonDefine values live. Update starts a coroutine on a single-touch press, and that
 * coroutine flips m_isShowAll only if the press is held for 10 seconds to show or 5 seconds to
 * hide. OnDisable stops every coroutine, so OnEnable always starts a fresh sampler. Reset And Quit
 * deletes a fixed list of tuning keys, saves, and exits.
 */
using UnityEngine;
using System;
using System.Collections;

//////////////////////////////
public class CommonDefineChanger : MonoBehaviour
{
	//! 세이브 버전
	const int savedata_version = 15;
	//////////////////////////////
	bool m_isShowFps;
	/// <summary>
	/// Gates everything below the FPS label in OnGUI. Only the long-press coroutines set it: true
	/// after a 10 s hold and false after a 5 s hold.
	/// </summary>
	bool m_isShowAll;
	/// <summary>
	/// Toggled by the second full-height button and drawn only while m_isShowAll is true. It keeps
	/// its value while the overlay is locked, so unlocking again brings the tuning rows back as
	/// they were.
	/// </summary>
	bool m_isShowTest;

	/// <summary>
	/// The average real frame rate over the last game-time second. FPS writes it, and OnGUI prints
	/// it unformatted.
	/// </summary>
	float m_fps;


    //////////////////////////////
    void Awake()
    {
        // 세이브 버전을 갱신한다.
        PlayerPrefs.SetInt( "savedata_version", savedata_version );
    }

    void OnEnable()
    {
        // OnDisable has already stopped any earlier sampler, so enabling again starts one loop
        // rather than adding a second.
        StartCoroutine( FPS() );

		m_isShowFps = true;
	}

	void OnDisable()
	{
		// This also abandons a long-press wait in progress, so a hold interrupted by disabling
		// never changes m_isShowAll.
		StopAllCoroutines();
	}

	void OnGUI()
	{
		// Layout uses a virtual space 500 units wide. referenceHeight keeps the screen's aspect,
		// so both scales below come to Screen.width / 500. On 1080x1920, referenceHeight is about
		// 888.9 and both scales are 2.16, which enlarges controls uniformly without stretching
		// them.
		float referenceWidth = 500.0f;
		float referenceHeight = (referenceWidth*Screen.height)/(float)Screen.width;
		
		GUI.matrix = Matrix4x4.TRS( Vector3.zero, Quaternion.identity, new Vector3( Screen.width / referenceWidth, Screen.height / referenceHeight, 1) );

		//////////////////////////////
		if ( m_isShowFps )
		{
			// The label is drawn whenever the flag is set, independent of the unlock state below.
			GUILayout.BeginHorizontal();
			GUILayout.Label( m_fps.ToString() );
			GUILayout.EndHorizontal();
		}

		//////////////////////////////
		if ( m_isShowAll == false )
		{
			// While locked, only the FPS label appears.
			return;
		}

		GUILayout.BeginHorizontal();
		if ( GUILayout.Button( "Coin 100" ) )
		{
			// GUILayout.Button reports true only on the event where the click completes, so each
			// click grants 100 once.
			MonoSingletonNoCreate<AccountManager>.Instance.GainCoin(100);
		}
		if ( GUILayout.Button( "Gem 100" ) )
		{
			MonoSingletonNoCreate<AccountManager>.Instance.GainGem(100);
		}
		GUILayout.EndHorizontal();

		GUILayout.Space( 20.0f );

		//////////////////////////////
		if ( GUILayout.Button( "모든 기기 내 기록 초기화", GUILayout.ExpandHeight(true) ) )
		{
			// This wipes every PlayerPrefs key, including savedata_version, which comes back only
			// when Awake next runs. Save writes the deletion to disk at once.
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
		}

		if ( GUILayout.Button( "수치 조절기", GUILayout.ExpandHeight(true) ) )
		{
			// The flag flips on the click, so one click opens the tuning rows and the next closes
			// them.
			m_isShowTest = !m_isShowTest;
		}


		//////////////////////////////
		GUILayout.Space( 10.0f );

		if ( m_isShowTest )
		{
			GUILayout.Space( 10.0f );

			//////////////////////////////
			GUILayout.BeginHorizontal();
			// Every row follows one pattern. The TextArea acts as a label, and its returned text
			// is discarded, so typing in it doesn't stick. FlexibleSpace pushes the field to the
			// right. The TextField is redrawn from the static's ToString each frame, and its text
			// is parsed straight back into the static, so a change takes effect immediately.
			GUILayout.TextArea( "공 출발 속도 보너스" );
			GUILayout.FlexibleSpace();
			// Because the field's text is rebuilt from the static every frame, typing that fails
			// to parse does not stay in the box. The old value reappears on the next frame.
			CommonDefine.TEMP_BALL_START_SPEED_BONUS = ToInt32( GUILayout.TextField( CommonDefine.TEMP_BALL_START_SPEED_BONUS.ToString() ), CommonDefine.TEMP_BALL_START_SPEED_BONUS );
			GUILayout.EndHorizontal();
			
			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "공 공격력 보너스" );
			GUILayout.FlexibleSpace();
			CommonDefine.TEMP_BALL_DAMAGE_BONUS = ToInt32( GUILayout.TextField( CommonDefine.TEMP_BALL_DAMAGE_BONUS.ToString() ), CommonDefine.TEMP_BALL_DAMAGE_BONUS );
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "공 출발 각도 최소" );
			GUILayout.FlexibleSpace();
			// Float rows format with float.ToString and parse with float.TryParse, both using the
			// current culture's number format.
			CommonDefine.BALL_START_ANGLE_MIN = ToSingle( GUILayout.TextField( CommonDefine.BALL_START_ANGLE_MIN.ToString() ), CommonDefine.BALL_START_ANGLE_MIN );
			GUILayout.EndHorizontal();
			
			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "공 출발 각도 최대" );
			GUILayout.FlexibleSpace();
			CommonDefine.BALL_START_ANGLE_MAX = ToSingle( GUILayout.TextField( CommonDefine.BALL_START_ANGLE_MAX.ToString() ), CommonDefine.BALL_START_ANGLE_MAX );
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "공 판정 부스터 속도(0.5 = 150%)" );
			GUILayout.FlexibleSpace();
			CommonDefine.BALL_JUDGMENT_SPEED_BOOST = ToSingle( GUILayout.TextField( CommonDefine.BALL_JUDGMENT_SPEED_BOOST.ToString() ), CommonDefine.BALL_JUDGMENT_SPEED_BOOST );
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "공 판정 부스터 시간" );
			GUILayout.FlexibleSpace();
			CommonDefine.BALL_JUDGMENT_SPEED_BOOST_TIME = ToSingle( GUILayout.TextField( CommonDefine.BALL_JUDGMENT_SPEED_BOOST_TIME.ToString() ), CommonDefine.BALL_JUDGMENT_SPEED_BOOST_TIME );
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "공 판정 부스터 속도 없는 벽 범위" );
			GUILayout.FlexibleSpace();
			CommonDefine.BALL_BOOST_NO_DELTA_Y = ToSingle( GUILayout.TextField( CommonDefine.BALL_BOOST_NO_DELTA_Y.ToString() ), CommonDefine.BALL_BOOST_NO_DELTA_Y );
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "공 판정 부스터 속도 줄어드는 벽 높이" );
			GUILayout.FlexibleSpace();
			CommonDefine.BALL_BOOST_SLOW_DELTA_Y = ToSingle( GUILayout.TextField( CommonDefine.BALL_BOOST_SLOW_DELTA_Y.ToString() ), CommonDefine.BALL_BOOST_SLOW_DELTA_Y );
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "퍼펙트시 다음 공 생성 시간" );
			GUILayout.FlexibleSpace();
			CommonDefine.BALL_DIVIDE_DELAY = ToSingle( GUILayout.TextField( CommonDefine.BALL_DIVIDE_DELAY.ToString() ), CommonDefine.BALL_DIVIDE_DELAY );
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "벽 체력 공식 값" );
			GUILayout.FlexibleSpace();
			// This is an integer row: typing 2.5 fails int.TryParse, and WALL_HP_VALUE keeps its
			// old number.
			CommonDefine.WALL_HP_VALUE = ToInt32( GUILayout.TextField( CommonDefine.WALL_HP_VALUE.ToString() ), CommonDefine.WALL_HP_VALUE );
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "벽 떨어지는 속도" );
			GUILayout.FlexibleSpace();
			CommonDefine.WALL_DOWN_SPEED = ToSingle( GUILayout.TextField( CommonDefine.WALL_DOWN_SPEED.ToString() ), CommonDefine.WALL_DOWN_SPEED );
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "벽 떨어지는 추가 속도" );
			GUILayout.FlexibleSpace();
			CommonDefine.WALL_DOWN_BOOST_SPEED = ToSingle( GUILayout.TextField( CommonDefine.WALL_DOWN_BOOST_SPEED.ToString() ), CommonDefine.WALL_DOWN_BOOST_SPEED );
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "벽 떨어지는 추가 속도 최고 위치" );
			GUILayout.FlexibleSpace();
			CommonDefine.WALL_DOWN_BOOST_DELTA_Y = ToSingle( GUILayout.TextField( CommonDefine.WALL_DOWN_BOOST_DELTA_Y.ToString() ), CommonDefine.WALL_DOWN_BOOST_DELTA_Y );
			GUILayout.EndHorizontal();


			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "보스벽 추가 체력값" );
			GUILayout.FlexibleSpace();
			CommonDefine.BOSS_WALL_HP_ADD = ToInt32( GUILayout.TextField( CommonDefine.BOSS_WALL_HP_ADD.ToString() ), CommonDefine.BOSS_WALL_HP_ADD );
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "벽 이펙트 재 등장 방지 벽 갯수" );
			GUILayout.FlexibleSpace();
			CommonDefine.WALL_EFFECT_NOBIRTH_WALLCOUNT = ToInt32( GUILayout.TextField( CommonDefine.WALL_EFFECT_NOBIRTH_WALLCOUNT.ToString() ), CommonDefine.WALL_EFFECT_NOBIRTH_WALLCOUNT );
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "판정 범위" );
			GUILayout.FlexibleSpace();
			CommonDefine.JUDGMENT_NORMAL_DELTA = ToSingle( GUILayout.TextField( CommonDefine.JUDGMENT_NORMAL_DELTA.ToString() ), CommonDefine.JUDGMENT_NORMAL_DELTA );
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "퍼펙트 판정 범위" );
			GUILayout.FlexibleSpace();
			CommonDefine.JUDGMENT_PERFECT_DELTA = ToSingle( GUILayout.TextField( CommonDefine.JUDGMENT_PERFECT_DELTA.ToString() ), CommonDefine.JUDGMENT_PERFECT_DELTA );
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "아이템 등장 확률(%)" );
			GUILayout.FlexibleSpace();
			// The value is stored as a fraction but edited as a percent. The field shows
			// ITEM_RATE*100, and the parsed number is divided by 100 on the way back. With
			// ITEM_RATE 0.05 the box shows 5, and typing 12 stores 0.12. On a failed parse the
			// fallback is the old value times 100, so dividing by 100 returns the old fraction.
			CommonDefine.ITEM_RATE = ToSingle( GUILayout.TextField( ( CommonDefine.ITEM_RATE * 100 ).ToString() ), CommonDefine.ITEM_RATE * 100 )/100;
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "코인 아이템 등장 확률(%)" );
			GUILayout.FlexibleSpace();
			CommonDefine.COINITEM_BRITHRATE = ToSingle( GUILayout.TextField( ( CommonDefine.COINITEM_BRITHRATE * 100 ).ToString() ), CommonDefine.COINITEM_BRITHRATE * 100 )/100;
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "코인아이템시 코인을 끌어드리는 힘" );
			GUILayout.FlexibleSpace();
			// This row is scaled by 100 like the two percent rows above, although its label names
			// no percent; 0.3 is shown as 30.
			CommonDefine.COINBLACKHOLE_POWER = ToSingle( GUILayout.TextField( ( CommonDefine.COINBLACKHOLE_POWER * 100 ).ToString() ), CommonDefine.COINBLACKHOLE_POWER * 100 )/100;
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "코인아이템시 코인을 끌어드리는 랜덤시간범위" );
			GUILayout.FlexibleSpace();
			// This row is unscaled, unlike the row above it, so the box shows the stored value
			// itself.
			CommonDefine.COINBLOCKHOLE_WAITTIME = ToSingle( GUILayout.TextField( CommonDefine.COINBLOCKHOLE_WAITTIME.ToString() ), CommonDefine.COINBLOCKHOLE_WAITTIME );
			GUILayout.EndHorizontal();

			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "부스터 아이템 쿨타임" );
			GUILayout.FlexibleSpace();
			CommonDefine.BOOST_GAME_COOLTIME = ToSingle( GUILayout.TextField( CommonDefine.BOOST_GAME_COOLTIME.ToString() ), CommonDefine.BOOST_GAME_COOLTIME );
			GUILayout.EndHorizontal();


			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "피버 모드에 필요한 공 히트 수" );
			GUILayout.FlexibleSpace();
			CommonDefine.FEVER_GAUGE_PER_HITBALL = ToSingle( GUILayout.TextField( CommonDefine.FEVER_GAUGE_PER_HITBALL.ToString() ), CommonDefine.FEVER_GAUGE_PER_HITBALL );
			GUILayout.EndHorizontal();
			
			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "공 미스 시 피버 게이지 감소 양(히트로 채워지는양 의 배수)" );
			GUILayout.FlexibleSpace();
			CommonDefine.FEVER_GAUGE_MISSBALL_FOR_MULTY_HITBALL = ToSingle( GUILayout.TextField( CommonDefine.FEVER_GAUGE_MISSBALL_FOR_MULTY_HITBALL.ToString() ), CommonDefine.FEVER_GAUGE_MISSBALL_FOR_MULTY_HITBALL );
			GUILayout.EndHorizontal();
			
			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "피버 모드시 초당 감소량(공 갯수 의 배수)" );
			GUILayout.FlexibleSpace();
			CommonDefine.FEVER_GAUGE_MINUS_FROM_FEVERMODE = ToSingle( GUILayout.TextField( CommonDefine.FEVER_GAUGE_MINUS_FROM_FEVERMODE.ToString() ), CommonDefine.FEVER_GAUGE_MINUS_FROM_FEVERMODE );
			GUILayout.EndHorizontal();
			
			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "피버 모드시 공 속도" );
			GUILayout.FlexibleSpace();
			CommonDefine.FEVER_MODE_BALL_SPEED = ToSingle( GUILayout.TextField( CommonDefine.FEVER_MODE_BALL_SPEED.ToString() ), CommonDefine.FEVER_MODE_BALL_SPEED );
			GUILayout.EndHorizontal();
			
			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "피버 모드시 공 파워" );
			GUILayout.FlexibleSpace();
			CommonDefine.FEVER_MODE_BALL_POWER = ToSingle( GUILayout.TextField( CommonDefine.FEVER_MODE_BALL_POWER.ToString() ), CommonDefine.FEVER_MODE_BALL_POWER );
			GUILayout.EndHorizontal();
			
			//////////////////////////////
			GUILayout.BeginHorizontal();
			GUILayout.TextArea( "피버 모드시 배경음악 속도" );
			GUILayout.FlexibleSpace();
			CommonDefine.FEVER_MODE_BGA_SPEED = ToSingle( GUILayout.TextField( CommonDefine.FEVER_MODE_BGA_SPEED.ToString() ), CommonDefine.FEVER_MODE_BGA_SPEED );
			GUILayout.EndHorizontal();


			GUILayout.Space( 10.0f );


			//////////////////////////////
			GUILayout.Space( 20.0f );

			// The button is reachable only while the tuning panel is open.
			if ( GUILayout.Button( "Reset And Quit" ) )
			{
                ResetAndQuit();
			}
		}
	}

    //////////////////////////////
    // The typed number, or the old value while the text is none (empty, a lone minus sign)
    static int ToInt32( string text, int value )
    {
        int result;
        // With no style argument, int.TryParse accepts an optional sign and surrounding
        // whitespace, but no decimal point or separators. A number beyond the int range also
        // fails, so the old value is kept.
        return int.TryParse( text, out result ) ? result : value;
    }

    static float ToSingle( string text, float value )
    {
        float result;
        // The default float styles accept decimals, exponents such as 1e-3, and thousands
        // separators.
        return float.TryParse( text, out result ) ? result : value;
    }

    //////////////////////////////
    void ClearData()
    {
        // Keys are removed one by one rather than with DeleteAll, so any key not named in this
        // list, savedata_version among them, survives the reset. DeleteKey on a key that was never
        // stored does nothing.
        PlayerPrefs.DeleteKey( "BALL_SPEED" );
        PlayerPrefs.DeleteKey( "BALL_JUDGMENT_SPEED_BONUS" );
        PlayerPrefs.DeleteKey( "BALL_DAMAGE" );
        PlayerPrefs.DeleteKey( "BALL_START_ANGLE_MIN" );
        PlayerPrefs.DeleteKey( "BALL_START_ANGLE_MAX" );
        PlayerPrefs.DeleteKey( "BALL_DIVIDE_DELAY" );
        PlayerPrefs.DeleteKey( "BALL_ROTATE_SPEED" );
        PlayerPrefs.DeleteKey( "BALL_JUDGMENT_STOPANDGO_TIME" );
        PlayerPrefs.DeleteKey( "BALL_SWING_ANGLE_MAX" );
        PlayerPrefs.DeleteKey( "BALL_SWING_MOVE_ANGLE_TIME" );
        PlayerPrefs.DeleteKey( "BALL_SWING_MOVE_POWER_VALUE" );
		
        PlayerPrefs.DeleteKey( "WALL_STAGE_COUNT" );
        PlayerPrefs.DeleteKey( "WALL_STAGE_WALL_ADD" );
        PlayerPrefs.DeleteKey( "WALL_DOWN_SPEED" );
        PlayerPrefs.DeleteKey( "WALL_DOWN_BOOST_SPEED" );
        PlayerPrefs.DeleteKey( "WALL_DOWN_BOOST_DELTA_Y" );
        PlayerPrefs.DeleteKey( "WALL_DOWN_SPEED_LAST_SHOT" );
        PlayerPrefs.DeleteKey( "WALL_HP_ADD" );
        PlayerPrefs.DeleteKey( "BOSS_WALL_ORDER" );
        PlayerPrefs.DeleteKey( "BOSS_WALL_HP_ADD" );
        PlayerPrefs.DeleteKey( "WALL_EFFECT_BIRTH_WALLCOUNT" );
        PlayerPrefs.DeleteKey( "WALL_EFFECT_NOBIRTH_WALLCOUNT" ); 

        PlayerPrefs.DeleteKey( "TIMELINE_IN_JUDGMENT" );
        PlayerPrefs.DeleteKey( "TIMELINE_IN_PERFECT" );
        PlayerPrefs.DeleteKey( "TIMELINE_IN_JUDGMENT_PENALRY" );
        PlayerPrefs.DeleteKey( "TIMELINE_IN_JUDGMENT_PENALRY_TIME" );
        PlayerPrefs.DeleteKey( "TIMELINE_IN_JUDGMENT_PENALRY_RECOVERY" );
        PlayerPrefs.DeleteKey( "JUDGMENT_MISS_VIEW_TIME" );
		
		
        PlayerPrefs.DeleteKey( "ITEM_PERCENT" );
        PlayerPrefs.DeleteKey( "COINITEM_BRITHRATE" );
        PlayerPrefs.DeleteKey( "COINBLACKHOLE_POWER" );
        PlayerPrefs.DeleteKey( "COINBLOCKHOLE_WAITTIME" );
        PlayerPrefs.DeleteKey( "BOOST_GAME_COOLTIME" );
		
        PlayerPrefs.DeleteKey( "IS_SHOW_CAMERA_SHAKE" );
        PlayerPrefs.DeleteKey( "IS_SHOW_BACKGROUND_BLINK" );
        PlayerPrefs.DeleteKey( "IS_PLAY_FRAMESTOP_EFFECT" );

		PlayerPrefs.DeleteKey("FEVER_GAUGE_PER_HITBALL");
		PlayerPrefs.DeleteKey("FEVER_GAUGE_MISSBALL_FOR_MULTY_HITBALL");
		PlayerPrefs.DeleteKey("FEVER_GAUGE_MINUS_FROM_FEVERMODE");
		
		PlayerPrefs.DeleteKey("FEVER_MODE_BALL_SPEED");
		PlayerPrefs.DeleteKey("FEVER_MODE_BALL_POWER");
		PlayerPrefs.DeleteKey("FEVER_MODE_BGA_SPEED");


        // The deletions are flushed here, before ResetAndQuit calls Application.Quit.
        PlayerPrefs.Save();
    }

    //////////////////////////////
    void Update()
    {
        // Each frame this condition holds starts another coroutine. Whether that coroutine shows
        // or hides is fixed by m_isShowAll at the moment it starts.
        if (
               InputHelper.IsPressed == true
            && InputHelper.TouchCount == 1
            
        )
        {
            // 보고있지 define 사용용 갱신 버튼을 노출해라
            if ( m_isShowAll == false )
            {
                StartCoroutine(WaitAndShowAll());
            }
            // 보고있다면 감춰라
            else
            {
                StartCoroutine(WaitAndHideAll());
            }
        }
    }
	
    //////////////////////////////
    void ResetAndQuit()
    {
		// The keys are cleared and saved first. Application.Quit is ignored in the editor, so
		// there the data is cleared but play continues.
		ClearData();
        
        Application.Quit();
    }


    //////////////////////////////
    IEnumerator FPS() 
    {
        // accum sums per-frame rates, frames counts them, and lastUpdateTime holds the whole game
        // second of the last publish. Because lastUpdateTime starts at 0, enabling after Time.time
        // has passed 1 publishes a one-frame sample on the first pass.
        float accum = 0.0f;
        int frames = 0;
        int lastUpdateTime = 0;

        while( true )
        {
            // Time.deltaTime is already multiplied by timeScale, so this term is 1 / unscaled
            // frame time. At 60 real fps with timeScale 0.5, deltaTime is 1/120 and the term is
            // 0.5 × 120 = 60.
            accum += Time.timeScale/Time.deltaTime;
            ++frames;
            // A new average is published when the integer part of Time.time changes, once per game
            // second. Because Time.time is scaled, at timeScale 0.5 that is every two real
            // seconds. For example, 60 frames at 60 give accum 3600 and frames 60, so m_fps is 60.
            if ( lastUpdateTime != (int)Time.time )
            {
                m_fps = accum/frames;
                
                accum = 0.0f;
                frames = 0;
                lastUpdateTime = (int)Time.time;
            }

            // The loop resumes next frame and runs until OnDisable stops it.
            yield return null;
        }
    }

	//! 10 초간 누르고 있으면 보여주는 함수
	IEnumerator WaitAndShowAll()
    {
		// The deadline is measured on TimeHelper's clock. The release check comes first in the
		// loop, so letting go even on the last frame cancels the show.
		float endTime = TimeHelper.time + 10.0f;

		while (true)
		{
			// 누른 상태가 아니면 멈춰라
			if (InputHelper.IsPress == false)
			{
				// If the press is released early, the coroutine exits without touching either
				// flag.
				yield break;
			}

			// 종료 시간을 넘겼을 경우
			if (endTime <= TimeHelper.time)
			{
				// Once held for the full 10 s, the loop exits so the flags below are applied.
				break;
			}

			yield return null;
		}

		//////////////////////////////
		m_isShowAll = true;
		// m_isShowFps is normally already true from OnEnable; setting it here makes unlocking
		// always show the counter.
		m_isShowFps = true;
    }

	//! 5 초간 누르고 있으면 숨기는 함수
    IEnumerator WaitAndHideAll()
    {
		// The same loop as WaitAndShowAll with a 5 s deadline. Only m_isShowAll is cleared, so the
		// FPS label stays on screen.
		float endTime = TimeHelper.time + 5.0f;

		while (true)
		{
			// 누른 상태가 아니면 멈춰라
			if (InputHelper.IsPress == false)
			{
				yield break;
			}

			// 종료 시간을 넘겼을 경우
			if (endTime <= TimeHelper.time)
			{
				break;
			}

			yield return null;
		}

		//////////////////////////////
		m_isShowAll = false;
    }
}
