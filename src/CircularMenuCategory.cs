/*
 * Groups buttons under one circular menu. AddButton creates a button that points back to this
 * category, appends it and asks the owning menu to recount its buttons. RemoveButton takes a
 * button out and recounts in the same way.
 */
using UnityEngine;
using System.Collections.Generic;

//Класс категорий кнопок, каждая категория принадлежит к одному меню
[System.Serializable]
public class CircularMenuCategory{

	//Ссылка на меню, которому они принадлежат
	[SerializeField]
	CircularMenu parent;

	public string name; //Имя категории кнопок

	public bool showCategoryName; //Отображать ли имя категории
	public GUIStyle textStyle; //Стиль текста
	public Vector2 textLabelSize; //Размер прямоугольника текста

	/// <summary>
	/// Every button created by AddButton holds this category as its parentCategory.
	/// </summary>
	public List<CircularMenuButton> buttonList; //Список кнопок, принадлежащих к этой категории

	public bool showInEditor; //Отображать ли кнопки категории в Дизайнере Циркулярных меню

	//Конструктор категории
	public CircularMenuCategory(CircularMenu parentMenu){
		name = "Category";
		textStyle = new GUIStyle();
		textStyle.alignment = TextAnchor.UpperCenter;
		textStyle.fontStyle = FontStyle.Bold;
		textLabelSize = new Vector2(0.1f, 0.1f);
		buttonList = new List<CircularMenuButton>();

		parent = parentMenu;
	}

	//Функция добавления кнопки к категории
	public CircularMenuButton AddButton(){
		//Создаем кнопку
		CircularMenuButton newButton = new CircularMenuButton(this);
		//Присваимваем ее к листу кнопок
		buttonList.Add(newButton);
		//Обновляем количество кнопок в меню
		parent.UpdateButtonsNumber();
		//Возвращаем созданную кнопку
		return newButton;
	}

	//Функция удаления кнопки из категории
	public void RemoveButton(CircularMenuButton bt){
		//Удаляем выбранную из списка
		buttonList.Remove(bt);
		//Обновляем количество кнопок в меню
		if (parent != null){
			// This step is skipped when the category has no menu, so removal still works on a
			// detached category. AddButton has no such check and needs parent to be set.
			parent.UpdateButtonsNumber();
		}
		//Обнуляем ссылку на удаленную кнопку
		bt = null;
	}
}
