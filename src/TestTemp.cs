using UnityEngine;



public class TestTemp : MonoBehaviour
{
	int enemyIndex = 0;
	int count = 5;

	// Use this for initialization
	void Start()
	{
		for (int i = 0; i <= 15; i++) {
			print("enemyIndex = " + enemyIndex);
			enemyIndex = enemyIndex + 1;
			print("enenyIndex++ = " + enemyIndex);

			// Wraps into 0..count-1: after 4 the increment gives 5, which becomes 0.
			enemyIndex %= count;
			print("enemyIndex %= count = " + enemyIndex);
		}
	}

	// Update is called once per frame
	void Update()
	{

	}
}
