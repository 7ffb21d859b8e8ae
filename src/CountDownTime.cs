using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Xử lý countdown của game
/// </summary>
public class CountDownTime : MonoBehaviour
{
    /// <summary>
    /// Label thể hiện thời gian được tính toán hiển thị coutdown
    /// </summary>
	public UILabel label;	

    vp_Timer.Handle _handle = new vp_Timer.Handle();
    vp_Timer.Handle _handleCountdown = new vp_Timer.Handle();

    int nSeconds = 0;
    bool isCountDownTimer = false;

    /// <summary>
    /// Tổng thời gian của game - tính bằng second
    /// </summary>
    public float totalTime = 300;

    /// <summary>
    /// Static CurrentObject
    /// </summary>
    public static CountDownTime c;
	private void Awake()
	{
        c = this;
        ScheduleTimer(totalTime);
        label.text = vp_TimeUtility.TimeToString(_handle.DurationLeft, false, true, true, false, false, false, ':');
        _handle.Paused = true;
	}

    void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine(StartTimer());
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Bắt đầu countdown
    /// </summary>
    IEnumerator StartTimer()
    {
        yield return null;
        yield return null;
        while (GameControl.gameState == _GameState.Idle)
            yield return null;

		_handle.Paused = false;
		isCountDownTimer = true;
    }

    private void Update()
    {
        //Nếu game đã kết thúc => hủy countdown
        if (isCountDownTimer && GameControl.gameState == _GameState.Ended)
        {
            if (_handle.Active)
                CancelAll();
            return;
        }
        
		//Nếu đã tiến hành đếm
        if (_handle.Active)
        {
            if (nSeconds != vp_TimeUtility.TimeToUnits(_handle.TimeUntilNextIteration).seconds)
            {
                nSeconds = vp_TimeUtility.TimeToUnits(_handle.TimeUntilNextIteration).seconds;
				//Cập nhật label
                label.text = vp_TimeUtility.TimeToString(_handle.DurationLeft, false, true, true, false, false, false, ':');
            }
        }
    }

    /// <summary>
    /// Tạo ra một task cho việc timer
    /// </summary>
    /// <param name="time">thời gian đếm ngược (giây), hết thời gian sẽ Gameover</param>
    void ScheduleTimer(float time)
    {
        vp_Timer.In(time, () =>
        {
            label.text = "GameOver";

			//sau 0.5s thì trừ 20 điểm mạng của User
            vp_Timer.In(0.5f, () =>
            {
                GameControl.instance.OnDeductLife(20);
            }, _handleCountdown);
        }, _handle);
    }

    /// <summary>
    /// Hủy timer đếm ngược và Gameover
    /// </summary>
    public void CancelAll()
    {
        _handle.Cancel();
        _handleCountdown.Cancel();
    }
    
    float remainTime = 0;
    /// <summary>
    /// Tạm dừng của countdown - dùng khi thi vào tạm dừng game
    /// </summary>
    public void PausedTime(bool isPause)
    {
        if (isPause)
        {
            //Lưu lại time
            remainTime = _handle.DurationLeft;
			//Cancel hết các timer
            _handle.Cancel();
            _handleCountdown.Cancel();
        }
        else
        {
			//Bắt đầu đếm timer với time đã lưu lại
            ScheduleTimer(remainTime);
            //Before the game has started the countdown stays held, as Awake holds it
            _handle.Paused = !isCountDownTimer;
        }
    }
}
