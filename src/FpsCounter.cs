using UnityEngine;
public class FpsCounter : MonoBehaviour
{
	int frame;
	double frameStartTime;
	float fps;
	bool bShow;
	
	void Start()
	{
		// 1초를 재기 위한 기준 시간
		frameStartTime = Time.realtimeSinceStartup;
		// 초기 보여짐 여부
		bShow = true;
	}	
	
	void Update()
	{
		// 프레임 갯수 증가
		++frame;
		
		// 만약 1초가 경과했다면
		if(Time.realtimeSinceStartup - frameStartTime > 1)
		{
			// 지난 1초동안의 프레임 저장
			fps = frame;
			// 프레임 갯수 초기화
			frame = 0;
			// 기준 프레임 초기화
			frameStartTime = Time.realtimeSinceStartup;
		}
		
		// 만약 F12키를 누르면
		if(Input.GetKeyDown( KeyCode.F12))
		{
			if(bShow)
			{
				bShow = false;
			}
			else
			{
				bShow = true;
			}
		}
	}
	
	// 화면에 그림
	void OnGUI()
	{
		if(bShow)
		{
			// fps holds a whole frame count, so the two decimals always print as zero.
			GUI.Label(new Rect(0, 0, 200, 20), "FPS : " + fps.ToString("f2"));
		}
	}
}
