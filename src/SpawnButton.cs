/*
 * Drives a wave-call button that stays hidden while a dialog is open. While it is enabled, a
 * coroutine copies SpawnManager.instance.spawnProgress into the fill of its "Circle" sprite every
 * frame. A first click selects this button, deselects every other button in AllSpawnButton and
 * turns off auto spawning. A second click spawns a wave at once.
 */
using UnityEngine;
using System.Collections;

public class SpawnButton : MonoBehaviour
{
	public UISlider slider ;

	public UILabel label ;
	
	public GameObject spawnPointPrefab ;
	
	private GameObject DisableNGUI ;
	
	private GameObject DisableSprite ;
	
	private UISprite DisableNGUISprite ;
	
	public string spawnPointType ;
	
	public Vector3 spawnPosition ;
	
	public bool isActive = false ;
	
	public Vector3 ࢣ { get { return spawnPosition ; } set { spawnPosition = value ; } }
	
	public string ࢯ ;
	
	void Awake ()
	{
		DisableSprite = transform.Find("Circle").gameObject ;
		DisableNGUISprite = DisableSprite.GetComponent<UISprite>();
	}
	
	// Use this for initialization
	IEnumerator Start () {
		// Hidden first, then shown again once neither dialog instance reports being open; a
		// missing instance counts as closed. With a dialog open, hiding stops this coroutine at its
		// first wait, and the dialog shows every spawn button again as it closes.
		gameObject.SetActive(false);
		while (DialogUIManager.Instance && DialogUIManager.Instance.IsShowing)
		{
			yield return null ;
		}
		while (DialogUniversal.Instance && DialogUniversal.Instance.IsShowing)
		{
			yield return null ;
		}
		gameObject.SetActive(true);
	}
	
	IEnumerator UpdateCircle ()
	{
		while (true)
		{
			yield return null ;
			DisableNGUISprite.fillAmount = SpawnManager.instance.spawnProgress ;
		}
	}
	
	void SetSpawnPoint ()
	{

	}
	
	void OnEnable () {
		// Started by name; OnDisable stops it through StopAllCoroutines.
		StartCoroutine("UpdateCircle");
	}
	
	void OnDisable () {
		isActive = false ;
		DisableSprite.SetActive(false);
		StopAllCoroutines();
	}
	
	public void ActiveCircle ()
	{
		DisableSprite.SetActive(true);
		
	}
		

	
	void OnButtonClick ()
	{
		// Clicks are ignored while time runs slower than normal, while the pointer is over the
		// circular menu's buttons, or after the game ended; any other state is switched to
		// Started.
		if ( Time.timeScale < 1.0f )
		{
			return ;
		}
		if ( CircularMenu.instance.mouseOverButtons )
		{
			return ;
		}
		
		if ( GameControl.gameState == _GameState.Ended )
		{
			return ;
		}
		
		if ( GameControl.gameState != _GameState.Started )
		{
			GameControl.gameState = _GameState.Started ;
		}
		
		if ( !isActive )
		{
			foreach ( GameObject buttonObj in SpawnManager.instance.AllSpawnButton )
			{
				buttonObj.GetComponent<SpawnButton>().isActive = false ;
				buttonObj.transform.Find("bg").gameObject.SetActive(false);
				buttonObj.transform.Find("Label").gameObject.SetActive(false);
			}
			isActive = true ;
			transform.Find("bg").gameObject.SetActive(true);
			transform.Find("Label").gameObject.SetActive(true);
			SpawnManager.instance.isAutoSpawn = false ;
		}
		else
		{
			SpawnManager.instance.StopCoroutine("AutoSpawnAfterDelay");
			SpawnManager.instance.manuallySpawned = true ;
			SpawnManager.Spawn();
			if ( SpawnManager.instance.waveCount > 1 && GameControl.difficulty == _Difficulty.Easy )
			{
				// Integer Random.Range excludes its upper bound, so the bonus is 5 to 10; no bonus
				// is given while waveCount is 1 or less.
				int bonus = Random.Range(5, 11);
			
				GameControl.GainResource(bonus);
				NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[35] + "+" + bonus);
			}

			// Clears the selection, so the next press selects the button again instead of
			// spawning.
			isActive = false ;
		}
	}
}
