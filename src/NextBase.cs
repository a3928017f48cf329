using UnityEngine;
using System.Reflection;
using System.Collections;

public class NextBase : MonoBehaviour{
	// Parent를 상속해 사용하는 class에서만 사용하는 변수를 넣고 싶어서 이 class에 넣어둠.
	protected enum States{Normal = 0,
						 Active};
	protected States state = States.Normal;
	
	// base.Start()를 여러번 호출하는 일이 없도록 private으로 둔다.
	private void Start(){
		// The coroutine to run is found by name from state; a subclass state method must be named
		// "<enum value>State" and be non-public, or GetMethod returns null and the call throws.
		NextState();
	}
	
	// enum.ToString()을 조합한 이름을 가진 Coroutine method명을 생성하여
	// 불러주는 역활을 한다.
	protected void NextState(){
		// state의 string을 받아 method명을 유추해 생성한다.
		string methodName = state.ToString() + "State";
		// 생성한 method는 non-public instance이기에 BindingFlags로 설정
		BindingFlags bindingFlags = BindingFlags.NonPublic | BindingFlags.Instance;

		// MethodInfo.Invoke()의 결과값이 Object type이라 IEnumerator type으로 cast한다.
		StartCoroutine((IEnumerator)GetType()
									.GetMethod(methodName, bindingFlags)
								// GetMethod는 method를 가져올 뿐이므로 다음과 같은 실행 문장을 반드시 추가해줘야 한다.
								.Invoke(this, null));
	}
	
	// 이 함수는 Child에서 재정의되어야 한다.
	protected virtual IEnumerator NormalState() {
		yield return null;
	}
	
	// 이 함수는 Child에서 재정의될 필요는 없을 것 같다.
	protected virtual IEnumerator ActiveState() {
		yield return null;
	}
}
/// <summary>
/// Next child.
/// 자신의 state 값에 따라 이름이 유추된 method를 Parent의 NextState()로 불러낸다.
///
///	Parent class에 enum이 정의되어있으므로
///	State는 따로 정의하지 않아도 Parent의 변수 State를 수정하여
///	state를 쉽게 처리할 수 있다.
///	Normal / Active가 잘못 반복될 일이 없고 명확하다는 장점도 가진다.
/// </summary>
public class NextChild : NextBase {
	// 실행해야 할 다음 state를 정해두고
	// 종료한다. 유추된 다른 method를 불러낸다.
	protected override IEnumerator NormalState(){
		// 실행하고 싶은 코드
		yield return null;
		
		// state의 변경에 딴거로 가는 역활
		state = States.Active;
		// Set state before calling NextState, because the method name is built from its current
		// value.
		NextState();
	}
	
	// 실행해야 할 다음 state를 정해두고
	// 종료한다. 유추된 다른 method를 불러낸다.
	protected override IEnumerator ActiveState(){
		// 실행하고 싶은 코드
		yield return null;
		
		// state의 변경에 딴거로 가는 역활
		state = States.Normal;
		NextState();
	}
}
