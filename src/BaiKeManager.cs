/*
 * Drives a browsable entry list. On first run it copies the bundled table to Baike.txt under the
 * persistent data path, then reads each row after row 0 into a BaiKeItem keyed by row number. Rows
 * 1 to 39 become icons on the enemy panel and rows 40 to 74 on the friend panel, each spawned the
 * first time its panel is shown. Clicking an icon calls ShowBaikeItem, which fills the detail
 * labels and sprites and moves the matching cursor.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

	/// <summary>
	/// Plain record filled from one table row; id is the row number, which also decides the panel
	/// and the icon position.
	/// </summary>
	public class BaiKeItem
	{
		public  int id;
		public string name;
		public string picName;
		public string image;
		public string introduction;
		public int maxHp;
		public int attackType;
		public int attackValue;
		public int armorValue;
		public string armorDescription;
		public float moveSpeed;
		public bool locked;
		public string note;
		public string des;
	}

	public class BaiKeManager : MonoBehaviour
	{
		public AudioClip clickA;
		public AudioClip closeA;
		public AudioClip resetA;
		public static BaiKeManager instance;
		public UIPanel enemyPanel;
		public UIPanel friendPanel;
		public UILabel name;
		public UISprite picSprite;
		public UISprite bSprite;
		public UISprite bSprite2;
		public UILabel introduction;
		public UILabel HP;
		public UISprite attackSprite;
		public UILabel attack;
		public UISprite armorSprite;
		public UILabel armor;
		public UILabel moveSpeed;
		public Transform enemycursor;
		public Transform friendcursor;
		public bool isPickStoreItem = false;
		public TextAsset tAsset;  			
		
		private int selectedIndex = 1;
		/// <summary>
		/// Keys are row numbers starting at 1; the panel code reads keys 1 to 74, so the table
		/// needs at least 75 rows counting row 0.
		/// </summary>
		private Dictionary<int,BaiKeItem> baikeItemDictionary;
		private BaiKeItem currentItem;
		private OOFormArray data;
		private GameObject newItem;
		private string datapath;
		
		void Awake() {
			instance = this;
		}
		
		/// <summary>
		/// The file is seeded only when it is missing, so saved values such as locked survive
		/// restarts. The null check keeps rows from loading twice. Columns are read partly by index
		/// and partly by the names HP, attack, moveSpeed and locked.
		/// </summary>
		void Start ()
		{
			bSprite2.enabled = false;
			datapath = Application.persistentDataPath + "/Baike.txt";	
			if(!File.Exists(datapath))
			{
				data = OOFormArray.ReadFromTextAsset(tAsset);
				data.SaveFormFile(datapath);
			}
			if (baikeItemDictionary == null) {
				baikeItemDictionary = new Dictionary<int, BaiKeItem >();	
				data = OOFormArray.ReadFromFile(datapath);
				for (int i=1; i<data.RowCount; i++) {
					BaiKeItem newitem = new BaiKeItem();
					data.SetCurrentRow(i);
					newitem.id = i;
					newitem.name = data.GetString(0);
					newitem.picName = data.GetString(1);
					newitem.image = data.GetString(2);
					newitem.introduction = data.GetString(3);
					newitem.maxHp = data.GetInt("HP");
					newitem.attackType = data.GetInt(5);
					newitem.attackValue = data.GetInt("attack");
					newitem.armorValue = data.GetInt(7);
					newitem.armorDescription = data.GetString(8);
					newitem.moveSpeed = data.GetFloat("moveSpeed");
					newitem.locked = data.GetBool("locked");
					baikeItemDictionary[i] = newitem;
				}							
			}
			// Opens the enemy panel without playing a sound and without changing which large
			// sprite is enabled, unlike ShowEnemyPanel.
			ShowEnemyPanelFirst ();
		}
		/// <summary>
		/// Switches the large sprites before calling ShowBaikeItem, because that method updates
		/// only the sprites that are enabled.
		/// </summary>
		private void ShowEnemyPanel(){
			bSprite2.enabled = false;
			bSprite.enabled = true;
			enemyPanel.gameObject.SetActive(true);
			friendPanel.gameObject.SetActive(false);
			// A child count of 1 means no icons have been added yet, so icons are spawned only on
			// the first visit.
			if (enemyPanel.transform.childCount == 1) {
				SpwanBaikeItem(1,40,enemyPanel.transform);
			}
			ShowBaikeItem(baikeItemDictionary[1]);
		}
		
		private void ShowEnemyPanelFirst(){
			enemyPanel.gameObject.SetActive(true);
			friendPanel.gameObject.SetActive(false);
			if (enemyPanel.transform.childCount == 1) {
				SpwanBaikeItem(1,40,enemyPanel.transform);
			}
			ShowBaikeItem(baikeItemDictionary[1],false);
		}
		
		/// <summary>
		/// Spawns one prefab for each key from fromint up to toint minus one, in a row 135 apart:
		/// the first at x -285, the next at -150. The second child sprite is shown only for locked
		/// entries.
		/// </summary>
		private void SpwanBaikeItem(int fromint,int toint, Transform towoardsTransform){
			for (int i=fromint; i<toint; i++) {
				newItem = Instantiate(Resources.Load("BaikeItem")) as GameObject;	
				newItem.transform.parent = towoardsTransform;
				newItem.GetComponent<BaikeItemInformation>().baikeitem = baikeItemDictionary[i];	
				newItem.GetComponentsInChildren<UISprite>()[0].spriteName = baikeItemDictionary[i].picName;
				newItem.GetComponentsInChildren<UISprite>()[1].enabled = (baikeItemDictionary[i]).locked;
				newItem.transform.localPosition = new Vector3((-285 + (i-fromint)*135), 0, -1);
				newItem.transform.localScale = new Vector3(1, 1, 1);
			}
		}
		
		private void ShowFriendPanel(){
			bSprite2.enabled = true;
			bSprite.enabled = false;
			enemyPanel.gameObject.SetActive(false);
			friendPanel.gameObject.SetActive(true);
			if (friendPanel.transform.childCount == 1) {
				SpwanBaikeItem(40,75,friendPanel.transform);
			}
			ShowBaikeItem(baikeItemDictionary[40]);
		}
		
		/// <summary>
		/// Locked entries are skipped entirely, so clicking one leaves the display unchanged and
		/// plays no sound.
		/// </summary>
		public void ShowBaikeItem(BaiKeItem item,bool needPlaySound = true){
			if (! item.locked) {
				name.text = item.name;
				if (bSprite.enabled ==true) {
					bSprite.spriteName = item.image;
					bSprite.MakePixelPerfect();
				}
				if (bSprite2.enabled == true) {
					bSprite2.spriteName = item.image;
					bSprite2.MakePixelPerfect();
				}
				introduction.text = item.introduction;
				HP.text = item.maxHp.ToString();
				// attackType 0 and 1 pick the two Baike sprites, 2 and 3 pick dao01 and dao02, and
				// any other value picks dao03.
				attackSprite.spriteName = item.attackType == 0 ? "Baike_wuliattack" : item.attackType == 1 ? "Baike_mofaattack" : item.attackType == 2 ? "dao01" : item.attackType == 3 ? "dao02" : "dao03";
				attack.text = item.attackValue.ToString();
				// armorValue 0 to 3 and 4 to 7 pick the two Baike sprites, 8 picks dun01, and any
				// other value, negatives included, picks dun02.
				armorSprite.spriteName = item.armorValue >=0 && item.armorValue <=3 ? "Baike_wuliarmor" : item.armorValue>=4 && item.armorValue<=7 ? "Baike_mofaarmor" : item.armorValue==8 ? "dun01" : "dun02";
				armor.text = item.armorDescription;
				moveSpeed.text = item.moveSpeed.ToString();		
				// The cursor lines up with the icons: enemy id 1 gives -420 + 135 = -285, and
				// friend id 40 gives -420 + 135 × 1 = -285, which is each panel's first icon.
				if(item.id < 40){
					enemycursor.localPosition = new Vector3((-420 + 135*item.id), 0 ,-10);
				}
				else{
					friendcursor.localPosition = new Vector3((-420 + 135*(item.id - 39)), 0 ,-10);
				}
				if (needPlaySound == true) {
					SoundManager.PlayCappedSFX (clickA, "clickItem");	
				}
				   			
			}
		}		
	}
