/*
 * Aims and fires projectiles while drawing a dotted trajectory preview. Each frame Update nudges a
 * clamped aim vector from the input axes, fires on a mouse click if ScoreManager still has bombs,
 * then places the preview balls along the projected arc.
 */
using UnityEngine;

public class Shooter : MonoBehaviour {

	public static Shooter instance;

	[SerializeField]
	private GameObject projectile;
	[SerializeField]
	private float power;

	private Vector2 axis;


	/// <summary>
	/// Only ballCount - 1 preview balls are made and placed, so the last array slot stays empty.
	/// </summary>
	private int ballCount = 10;
	[SerializeField]
	private GameObject staticBall;

	private Transform[] sBalls;

	void Awake () {
		instance = this;
	}

	void Start()
	{
		axis = new Vector2(-1, 1);

		sBalls = new Transform[ballCount];
		
		for(int i = 0; i < ballCount - 1; i++)
		{
			GameObject go = Instantiate(staticBall, Vector3.zero, Quaternion.identity) as GameObject;
			sBalls[i] = go.transform;
		}

	}


	// Update is called once per frame
	void Update () {
	
		GetAxis();
		GetInput();
		SetBallPos();

	}



	void GetAxis()
	{
		axis.x += Input.GetAxis("Horizontal") * Time.deltaTime;
		axis.y += Input.GetAxis("Vertical") * Time.deltaTime;

		axis.x = Mathf.Clamp(axis.x, -1, 1);
		axis.y = Mathf.Clamp(axis.y, -1, 1);
	}


	void GetInput()
	{

		if(!Input.GetMouseButtonDown(0) || ScoreManager.instance.totalBombs <= 0)
			return;

		ScoreManager.instance.totalBombs--;

		GameObject go = Instantiate(projectile, transform.position, Quaternion.identity) as GameObject;
		// GetPos assumes mass 1, so the preview matches this impulse only for a unit-mass
		// projectile.
		go.GetComponent<Rigidbody>().AddForce(new Vector3(power * axis.x, power * axis.y), ForceMode.Impulse);

	}


	public void RestartLevel()
	{
		axis = new Vector2(-1, 1);
	}


	void SetBallPos()
	{
		for(int i = 0; i < ballCount - 1;i++)
		{
			// Balls sample the arc at 0.3, 0.6 up to 2.7 seconds.
			sBalls[i].position = transform.position + GetPos(((i + 1) * .3f), power, 1);
		}
	}


	Vector3 GetPos(float time, float power, float mass)
	{
		
		float halfGravity = Physics.gravity.y * .5f;

		float x = (time * power * axis.x) / mass;
		// Velocity from the impulse is power * axis / mass, plus half gravity times t squared;
		// with gravity -9.81 and t 0.3 the drop term is about -0.44.
		float y = ((time * power * axis.y) / mass) + (halfGravity * Mathf.Pow(time, 2));
		
		return new Vector3(x, y);
	}
}
