/*
 * On Awake, builds a fresh EchoPoolList and instantiates NumberOfPoolObjects copies of the prefab.
 * Each copy is hidden from the Hierarchy and Inspector, activated along with its direct children,
 * and given the prefab's shared material. It is then passed to its EchoGameObject's two pool init
 * calls.
 */
using UnityEngine;

public class EchoPoolManager : MonoBehaviour {
	public EchoPoolList pool;//可以把元素拿出池
	public GameObject GameObjectPrefab;//声明一个游戏物体的预设物体，它上面挂载了脚本
	public int NumberOfPoolObjects = 2;//声明一个要用到的游戏物体的数量
	void Awake()
	{
		//1、创建几个对象放入池中
		pool = new EchoPoolList();//初始化池
		for (int i = 0; i < NumberOfPoolObjects; i++)
		{
			GameObject clone = Instantiate(GameObjectPrefab) as GameObject;//Instantiate方法代表创建预设物体,返回的类型是Object类
			//隐藏创建出的物体，使其不在层级和检视面板中显示
			clone.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
			clone.SetActive(true);
			foreach(Transform child in clone.transform)//遍历
			{
				child.gameObject.SetActive(true);
			}
			//拷贝材质
			clone.renderer.sharedMaterial = GameObjectPrefab.renderer.sharedMaterial;
			EchoGameObject echoObject = clone.GetComponent<EchoGameObject>();
			echoObject.EchoPoolInit(pool);
			echoObject.EchoPoolObjectInit();
		}
	}
}
