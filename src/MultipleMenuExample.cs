/*
 * Switches between a main circular menu and several sub-menus. ShowMenuAt stores the chosen index
 * and hides the main menu. The main menu's DesactivatedCallBack then opens menus[selected], and
 * each sub-menu's callback reopens the main menu.
 */
using UnityEngine;
using System.Collections.Generic;

//Этот скрипт является примером вызова множества циркулярных меню с одной консоли
public class MultipleMenuExample : MonoBehaviour {

	public CircularMenu MainMenu;
	//Примеры различных циркулярных меню
	public List<CircularMenu> menus = new List<CircularMenu>();

	int selected;

	void Start(){
		//Вызов функции, срабатывающей во время конца главного меню
		MainMenu.DesactivatedCallBack += ShowSelectedMenu;

		// The subscriptions happen only in Start, so a sub-menu added to the list later never
		// returns to the main menu.
		for (int i = 0; i < menus.Count; i++){
			//Вызов функции, срабатывающей во время завершения работы одного из побочных меню
			menus[i].DesactivatedCallBack += ShowMainMenu;
		}
	}

	//Открытие выбранного меню
	void ShowSelectedMenu(){
		menus[selected].ShowMenu();
	}

	//Выключение главного меню, перед запуском выбранного
	public void ShowMenuAt(int index){
		MainMenu.HideMenu();
		selected = index;
	}

	//Открытие главного меню
	public void ShowMainMenu(){
		MainMenu.ShowMenu();
	}
}
