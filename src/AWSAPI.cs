/*
 * Calls an AWS Lambda function, signed with Cognito identity credentials, to fetch a model for the
 * current user to guess. It converts the JSON reply into a ModelInfo. The credentials and the
 * Lambda client are both built on first use for the EU West 1 region and reused afterwards.
 * GetModelToGuess sends userId in the payload and passes either the exception or the parsed
 * ModelInfo to its callback. The first instance to wake becomes Instance and is kept across scene
 * loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Amazon;
using Amazon.Lambda;
using Amazon.Runtime;
using System.IO;
using Amazon.CognitoIdentity;
using Amazon.S3;

public class AWSAPI : MonoBehaviour {

	public static AWSAPI Instance;

	public APIMessageCanvas messageCanvas;
	public string IdentityPoolId = "YOUR_IDENTITY_POOL_ID";
	public Dictionary<string,byte[]> thumbnailUploadBuffer;

	public string userId;

	void Awake(){
		if (Instance == null) {
			Instance = this;
		}
	}

	void Start(){
		DontDestroyOnLoad (this);
	}

	// MODEL TO GUESS

	CognitoAWSCredentials _credentials;

	CognitoAWSCredentials Credentials
	{
		get
		{
			// Built once on first access; LambdaClient depends on it, so both share one identity.
			if (_credentials == null)
				_credentials = new CognitoAWSCredentials(IdentityPoolId, RegionEndpoint.EUWest1);
			return _credentials;
		}
	}

	IAmazonLambda _lambdaClient;
	IAmazonLambda LambdaClient
	{
		get
		{
			if (_lambdaClient == null)
			{
				_lambdaClient = new AmazonLambdaClient(Credentials, RegionEndpoint.EUWest1);
			}

			return _lambdaClient;
		}
	}

	public  void GetModelToGuess(Action<Exception, ModelInfo> onComplete){
		var request = new Amazon.Lambda.Model.InvokeRequest
		{
			FunctionName = "GetModelToGuess_2",
			Payload = "{\"userId\" : \""+ userId +"\"}",
			InvocationType = InvocationType.RequestResponse
		};

		LambdaClient.InvokeAsync (request,
			(result) => {
				if (result.Exception != null)
				{
					Debug.LogWarning(result.Exception.Message);
					// On failure the callback gets the exception and a null ModelInfo, and parsing
					// is skipped.
					onComplete(result.Exception, null);
					return;
				}

					using (var sr = new StreamReader(result.Response.Payload)) {
						// The payload stream is rewound before reading so that ReadToEnd returns
						// the whole body.
						result.Response.Payload.Position = 0;
						var json = sr.ReadToEnd();

						// The reply's field names are mapped through ModelInfoAdapter onto
						// ModelInfo, for example BuildId becomes uuid and LXFML becomes lxfml.
						var info = JsonUtility.FromJson<ModelInfoAdapter>(json);
						var modelInfo = new ModelInfo{
							uuid = info.BuildId,
							createdAt = info.CreationTime,
							builderId = info.BuilderPuId,
							categoryId = info.Category,
							itemId = info.Item,
							lxfml = info.LXFML
						};

						onComplete(null, modelInfo);
					}
				});
	}

	public void UpdateScoreForUser(int stars){
	}

	// USER INFO

	public void GetCurrentUserInfo(Action<Exception, UserInfo> onComplete){

		// With no user set, this returns without ever calling onComplete.
		if (userId == null)
			{
				Debug.LogWarning("No user currently logged in");
				return;
			}

			Debug.Log("Getting data for user: " + userId);
		}
}
