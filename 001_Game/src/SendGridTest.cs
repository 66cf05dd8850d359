/*
 * Pressing S sends a test email using LocationController's configured subject and source.
 */
using UnityEngine;
using Game;

public class SendGridTest : MonoBehaviour
{
	void Awake()
	{
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.S))
		{
			DataController.SendMail("prize-alerts@mail.example", LocationController.EmailSubject, LocationController.EmailSource, "TEST MESSAGE");
		}
	}
}
