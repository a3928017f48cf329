using UnityEngine;
using System.Collections;

// Parent이 abstract class 일 경우 base.method 호출과 base.data의 사용이 불가능해진다고 판단하여
// Parent를 상속 없는 일반 class로 한다.
public class CoroutineBase : MonoBehaviour {
	// base.Start()를 여러번 호출하는 일이 없도록 private으로 둔다.
	private void Start(){
		// Each state coroutine starts the other before it ends, so the two states alternate with
		// one frame between them.
		StartCoroutine(NormalState());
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
public class CoroutineChild : CoroutineBase {
	protected override IEnumerator NormalState(){
		// 실행하고 싶은 코드
		yield return null;
		
		// 딴거로 가는 역활
		base.StartCoroutine(ActiveState());
	}
	
	protected override IEnumerator ActiveState(){
		// 실행하고 싶은 코드
		yield return null;
		
		// 딴거로 가는 역활
		base.StartCoroutine(NormalState());
	}
}
