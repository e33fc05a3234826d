using UnityEngine;
using System.Collections;
using TMPro;

[RequireComponent (typeof (TMP_Text))]//чтобы можно было без ошибки прикрепить к объекту с текстом
public class Counter : MonoBehaviour {

	[Tooltip("Время на смену чисел со старта до финиша")]
	public float countTime=1;//ДОЛЖЕН ДЕЛИТЬСЯ БЕЗ ОСТАТКА НА 0.1
	private int start=0;//х=н
	private int current=0;//у=в
	private TMP_Text tmpText;
	private int target=0;
	private bool ready4use = false;//Запрет manual start как формы защиты от ошибок JIT'а

	public int Target {
		get {
			return target;
		}
		set {
			if(value!=target){
				// Restarting from the shown value keeps the count continuous when the target
				// changes mid-count.
				StopCoroutine("CountThis");//прервём ОЗ по любому, т.к. сейчас счёт надо будет начать заново
				start=current;//у нас новый отрезок счёта с новой начальной точкой, теперь это текущий счёт
				target=value;//ставим новую конечную точку
				// Before Start the text is not read yet, so Start launches the count instead.
				if(ready4use){
					StartCoroutine("CountThis");//если флаг старт не пройден, то слишком рано восстанавливать подпрограмму...
				}//...если пройден - то можно восстановить
			}
		}
	}


	private void Start(){
		tmpText = GetComponent<TMP_Text>();
		start=current = getIntFromText();
		ready4use = true;
		if(target!=start){
			StartCoroutine("CountThis");
		}
	}
	
	/// <summary>
	/// Step n of ticks advances by n squared over the sum of squares, so early steps are large and
	/// the number slows down; with countTime 1 there are 10 ticks and the sum is 385.
	/// </summary>
	IEnumerator CountThis(){//с шагом в 0.1 сек и равномерно
		// Rounding keeps a countTime that is not a multiple of 0.1 from leaving a fractional tick
		// count.
		int ticks = Mathf.RoundToInt(countTime/0.1f);//страховка от неправильной введённой информации (предотвращение JIT)
		float TicksSum = 0;
		for(int tick=1;tick<ticks+1;tick++){
			TicksSum+=tick*tick;//суммируем квадраты тиков
		}
		float fCurrent = start;
		for(int i=ticks;i>0;i--){
			fCurrent+=i*i*(target-start)/TicksSum;
			current=Mathf.RoundToInt(fCurrent);
			tmpText.text = current.ToString();
			// Waits grow as the steps shrink; together they add up to just under countTime.
			yield return new WaitForSeconds((ticks-i)*(ticks-i)*countTime/TicksSum);
		}
	}

	private int getIntFromText(){
		int value;
		if(int.TryParse(tmpText.text, out value)){
			return value;
		}else{
			print("Counter was failed to convert to int this string>>"+tmpText.text+"<<");
			// A failed parse starts counting from -42 rather than throwing.
			return -42;//Поможет отловить ошибку
		}
	}
}
