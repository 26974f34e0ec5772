/*
 * Drives the maintenance screen. On start and on the update button it disables escape, shows the
 * connecting indicator and requests maintenance info. On success it restores escape, stops the
 * indicator and shows the server's message, while failures go to the dialog manager's Error
 * handler.
 */
using UnityEngine;

using static GameServer;


public class MaintenanceManager : MonoBehaviour {

	public UILabel message;
	public MaintenanceController maintenanceController;

	// Use this for initialization
	void Awake () {

	}

	void Start(){
		// Cleared so no old text stays visible while the request runs.
		message.text = null;
		GetMaintenanceInfo ();
	}

	// Update is called once per frame
	void Update () {
	}

	public void OnClickGoLogin(){
		TransitionCollider.Instance.Play( GoLogin );
	}

	void GoLogin(){
		Application.LoadLevel("Login");
	}

	public void OnClickOpenInfomation(){
		HomeMenuDialogManager.Instance.ShowInformationDialog (null);
	}

	public void OnClickUpdate(){
		GetMaintenanceInfo ();
	}

	void GetMaintenanceInfo(){
		HomeMenuDialogManager.Instance.isEscape = false;
		ConnectingIndicator.Instance.Play (ConnectingIndicator.Type.Normal, false);
		maintenanceController.RequestGetMaintenanceInfo (OnComplete, HomeMenuDialogManager.Instance.Error);
	}

	void OnComplete(){
		HomeMenuDialogManager.Instance.isEscape = true;
		ConnectingIndicator.Instance.Stop ();
		message.text = maintenanceController.mantenanceMessage;
	}
}
