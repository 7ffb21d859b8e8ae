/*
 * Stores a single create-new-object handler, replacing any earlier one, and runs it when
 * CallCreateNewObject is called.
 */
using UnityEngine;

public class EchoListCallback {
	public bool inUse;
	public delegate void CreateNewObject();//用来产生新的Obeject
	public event CreateNewObject callback;//每一个Obejct都要注册一个实例来响应回调（一个物体是一个实例）
	
	public void AddCallback(CreateNewObject newCallback)
	{
		callback = newCallback;
	}
	
	public void CallCreateNewObject()
	{
		callback();
	}
}
