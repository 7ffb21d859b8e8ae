/*
 * Gives a unit a health bar. Awake builds the bar under the UI camera's "Center/UnitsBar" node
 * unless one is assigned, anchors it to this object, and registers on the Unit's HPAttribute so HP
 * updates reach SetBarValue and ResetBarValue.
 */
using UnityEngine;

public class UnitBar : MonoBehaviour {
	public GameObject barPrefab;
	private Transform _UnitsBarNode;

	public GameObject barObj;
	public UIFillProgressBar bar;
	public Vector2 anchorOffset = new Vector2(0.5f,5f);
	public Vector2 overriderScale = new Vector2(32f,5f);
	public bool  overrideScale ;

	private Unit _Unit;
	void Awake () {
		_UnitsBarNode=UICamera.mainCamera.transform.Find("Center/UnitsBar");

		if(barObj==null)
		{
			barObj = (GameObject)GameObject.Instantiate(barPrefab);
			barObj.transform.parent = _UnitsBarNode;
			barObj.transform.localPosition = Vector3.zero;
			barObj.transform.localScale = Vector3.one;
			// The override applies only when both components are positive; otherwise the prefab's
			// child scales stay.
			if(overrideScale&&overriderScale.x>0&&overriderScale.y>0)
			{
				barObj.transform.Find("bar").localScale=new Vector3(overriderScale.x,overriderScale.y,1f);
				barObj.transform.Find("background").localScale=new Vector3(overriderScale.x,overriderScale.y,1f);
			}
			bar=barObj.GetComponent<UIFillProgressBar>();
			bar.anchorCamera=Camera.main;
			bar.anchorObject=gameObject;
			bar.anchorOffset=anchorOffset;
		}
		
		_Unit =GetComponent<Unit>();
		// Needs a Unit on the same object.
		_Unit.HPAttribute.bar=this;
	}
	
	void Start () {
	}
	void Update () {
		if(!bar.visible)
		{
		}
	}

	public void SetBarValue(int value){
		bar.SetValueCurrent(value);
		// A full bar hides, so only damaged units show one.
		if(bar.valueCurrent>=bar.valueMax)Hide();
	}
	public void ResetBarValue(int valMax,bool SetActiveBool=false)
	{
		bar.SetValueMax(valMax);
		bar.valueCurrent=valMax;
		// The bar stays hidden unless the caller passes true.
		barObj.SetActive(SetActiveBool);
	}
	public void Hide(){
		barObj.SetActive(false);
	}
	void OnEnable(){
		if(barObj)barObj.SetActive(false);
	}
	void OnDisable(){
		if(barObj)barObj.SetActive(false);
	}
	void OnDestroy(){
		// The bar is parented to the UI node, not this object, so it is not destroyed with it.
		if(barObj)Destroy(barObj);
	}
}
