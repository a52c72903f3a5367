/*
 * Shows error and notification messages in a banner that slides down from above the canvas, one
 * message at a time. Messages that arrive while one is on screen wait in a queue and are shown in
 * arrival order. Start parks the banner just above the top of the canvas. ShowMessage slides it in
 * over 0.3 s, holds it for 2 s, slides it back out, and then moves on to the next queued message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class APIMessageCanvas : MonoBehaviour {

	public static APIMessageCanvas Instance;

	[SerializeField]
	RectTransform rt;
	[SerializeField]
	RectTransform canvasRect;

	[SerializeField]
	Text text;
	[SerializeField]
	Image background;
	[SerializeField]
	Color errorColor;
	[SerializeField]
	Color warningColor;

	enum MessageType{
		error,
		notification
	}

	struct Message{
		public string msg;
		public MessageType type;
		public Message(string s, MessageType t){
			msg = s;
			type = t;
		}
	}

	Queue<Message> messageQueue;
	bool isDisplaying;

	void Awake(){
		if (Instance == null) {
			Instance = this;
		}
	}

	void Start(){
		messageQueue = new Queue<Message> ();
		// A tween duration of zero places the banner off-screen at once, before any message is
		// shown.
		rt.DOAnchorPos (new Vector2 (0f, canvasRect.rect.height), 0f, true);
	}

	public void ShowErrorMessage(string msg){
		ShowMessage (new Message (msg, MessageType.error));
	}

	public void ShowNotificationMessage(string msg){
		ShowMessage (new Message (msg, MessageType.notification));
	}

	void ShowMessage(Message message){
		if (isDisplaying) {
			messageQueue.Enqueue (message);
			return;
		}

		text.text = message.msg;
		// Notifications use warningColor, since there is no separate notification color.
		background.color = message.type == MessageType.error ? errorColor : warningColor;

		isDisplaying = true;
		// isDisplaying only clears in the final OnComplete, so any message sent during the 2.6 s
		// cycle is queued rather than interrupting the one on screen.
		rt.DOAnchorPos (new Vector2 (0f, canvasRect.rect.height - rt.rect.height), 0.3f).OnComplete (() => rt.DOAnchorPos (new Vector2 (0f, canvasRect.rect.height), 0.3f).SetDelay(2f).OnComplete (() => {
			isDisplaying = false;
			if(messageQueue.Count > 0){
				ShowMessage(messageQueue.Dequeue());
			}
		}));
	}
}
