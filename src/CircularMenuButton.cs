/*
 * Holds one serializable circular-menu button: its look, its category, and a target GameObject
 * with a method name. Use picks the value field that matches paramType, boxes it and sends it with
 * SendMessage. When funcLocked is set, it sends lockedFunction with no argument instead. A missing
 * target or method name logs an error only when evaluate is true.
 */
using UnityEngine;

//Класс, определяющий кнопки циркулярного меню
[System.Serializable]
public class CircularMenuButton{

	//Ссылка на категорию, которой они принадлежат
	[SerializeField]
	CircularMenuCategory parentCategory;

	/// <summary>
	/// Also appears in the error messages that Use logs.
	/// </summary>
	public string name; //Имя кнопки
	public string btLabel; //Текст на кнопке

	public GUIStyle buttonStyle; //Стиль подложки кнопки
	public Texture2D lastTexture; //Главная текстура кнопки

	public GameObject elementToCall; //Ссылка на объект, метод которого вызывается при нажатии
	/// <summary>
	/// SendMessage looks this name up on every component of elementToCall and calls each match with
	/// the chosen parameter.
	/// </summary>
	public string functionToCall; //Имя вызываемого метода объекта

	//Параметры, передающиеся при вызове, различного типа
	public enum UsableParameterType{Int, Float, String, Bool}
	public UsableParameterType paramType;
	public int paramInt;
	public float paramFloat;
	public bool paramBool;
	public string paramString;

	//Заблокирована ли кнопка из-за невозможности использования ее функции
	public bool funcLocked;
	//Отображать ли эту кнопку в Дизайнере Циркулярных меню
	public bool showInEditor; 

	//Прямоугольники главных текстур
	public Rect viewRectangle;
	public Rect labelRectangle;

	//Выбрана ли сейчас кнопка
	public bool isSelected;
	//Нужно ли подтверждение при нажатии на кнопку
	public bool needConfirm;

	//Метод, вызываемый у заблокированной кнопки
	string lockedFunction = "ShowSmallShop";

	//Заблокирована ли кнопка
	public bool canPress = true;
	//Радиус действия
	public float towerRange = 1f;
	//Цвет выделения при наведении
	public Color hilight = Color.white;

	//Конструктор кнопки
	public CircularMenuButton(CircularMenuCategory parent){
		// Clear runs after the parent is stored, so each new button starts named Button with a
		// fresh style, no target, no method and an unlocked function. paramType, the numeric
		// values and the other flags keep their field defaults.
		parentCategory = parent;
		//Обнуляем все значения
		Clear();
	}

	//Clear the buttons properties
	public void Clear(){
		//Название кнопки
		name = "Button";
		//Стиль кнопки
		buttonStyle = new GUIStyle();
		//Объект, у которого вызывается функция
		elementToCall = null;
		//Имя вызываемой функции
		functionToCall = string.Empty;
		//Строка со аргументом в вызываемую функцию
		paramString = string.Empty;
		//Заблокирована ли кнопка
		funcLocked = false;
	}

	//Использование кнопки, если evaluate = true, то при ошибках выводится сообщение в лог
	public void Use(bool evaluate = true){
		//Если функция актуальна, то используем ее
		if(elementToCall != null){
			//Если существует вызываемая функция при нажатии на кнопку
			if(functionToCall != string.Empty){
				//Присваиваем параметру вызова значение в зависимости от выбора типа параметра
				object param;
				//Выбираем тип параметра
				switch (paramType){
				// Only the field that matches paramType is sent. For example, paramType Float with
				// paramFloat 2.5 sends a boxed 2.5, whatever paramInt holds.
				case UsableParameterType.Bool:
					param = paramBool;
					break;
				case UsableParameterType.Float:
					param = paramFloat;
					break;
				case UsableParameterType.Int:
					param = paramInt;
					break;
				case UsableParameterType.String:
					param = paramString;
					break;
				default:
					param = paramString;
					break;
				}

				//Если объект, к которому вызывается метод, существует, то вызываем нужный метод
				if (elementToCall != null){
					//Если функция доступна
					if (!funcLocked) {
						//То вызываем нужный метод с присвоенным параметром
					   elementToCall.SendMessage(functionToCall, param);
					}else{
						//Иначе вызываем метод для заблокированной кнопки
						elementToCall.SendMessage(lockedFunction);
					}
				}
			//Если функции нет, то выводим сообщение в лог
			}else{
				// With evaluate false, a button with no method name does nothing and logs nothing.
				if(evaluate) 
					Debug.LogError("Button '" + name + "' doesn't have a function to call"); 
			}
		//Иначе объект для вызова функции отсутствует -> ошибка
		}else{
			if(evaluate) 
				Debug.LogError("Button '" + name + "' doesn't have a GameObject to call");
		}
	}
}
