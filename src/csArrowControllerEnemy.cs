using UnityEngine;

//적의 화살을 제어하는 클래스 입니다.
public class csArrowControllerEnemy : MonoBehaviour
{
	public csEnemyBase mEnemyController; // 이 화살을 쏘는 적의 컨트롤러입니다.
	public int mAttack; // 이 화살의 공격력

	public bool mIsPlay; //현재 활성화된 화살이라면
	public Vector3 mTargetPos = Vector3.zero; // 이 화살이 이동해서 도달해야 하는 지점

	public string mAttackType = string.Empty;

	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{	
		if(mIsPlay) //일단 활성화 되어야만
		{
			MoveArrow(); //이동을 시작합니다.
		}
	}

	// 적이 설정된 타겟에게 화살을 날아가게 만듭니다
	public void MoveArrow()
	{
		// Moves 0.8 local units per second toward the target, dropping z so the arrow stays on the
		// 2D plane.
		Vector2 result = Vector2.MoveTowards(new Vector3(transform.localPosition.x, transform.localPosition.y),mTargetPos, Time.deltaTime * 0.8f);
		transform.localPosition = new Vector3(result.x, result.y, 0); //이동계산

		float _distanceRange = Vector2.Distance(transform.localPosition, mTargetPos); // 타겟과 화살의 거리
		
		// Arrival is checked with a small tolerance; an arrow that reaches its point without
		// touching a hero is removed with no damage.
		if (_distanceRange < 0.01f) //도달했다면
		{
			Destroy(gameObject); //파괴합니다.
		}
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		Debug.Log ("OnTriggerEnter2D");
		// Only colliders tagged "hero" take damage; the hero object is expected to carry
		// csHeroBase.
		if(other.tag == "hero") //충돌체의 태그가 hero 일때
		{
			if(mAttackType == "Long")
			{
				csBGMManager.PlayEffect ("Sound_2_07_attack_seed");
			}
			else if(mAttackType == "Arrow")
			{
				csBGMManager.PlayEffect ("Sound_2_02_attack_punch");
			}
			csHeroBase _heroBase = other.gameObject.GetComponent<csHeroBase>(); //캐릭터 베이스를 가져온다
			_heroBase.SubHp(mAttack, false, gameObject); //에임 당한 캐릭터의 Hp를 감소시킨다.
			// Destroyed after one hit so a single arrow cannot damage twice.
			Destroy(gameObject); //화살은 파괴
		}
	}
}
