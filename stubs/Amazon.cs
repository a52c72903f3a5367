// Stands in for the AWS SDK's Amazon.CognitoIdentity and Amazon.Lambda (not served as packages): Cognito
// credentials only keep their pool id and region, and the Lambda client runs functions registered
// in-process by name instead of calling the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Amazon;
using Amazon.Lambda.Model;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            IdentityPoolId = identityPoolId;
            Region = region;
        }

        public string IdentityPoolId { get; }
        public RegionEndpoint Region { get; }
    }
}

namespace Amazon.Lambda
{
    using Amazon.CognitoIdentity;

    public enum InvocationType
    {
        Event,
        RequestResponse,
        DryRun,
    }

    public class AmazonServiceResult<TRequest, TResponse>
    {
        public TRequest Request { get; set; }
        public TResponse Response { get; set; }
        public Exception Exception { get; set; }
    }

    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> result);

    public interface IAmazonLambda
    {
        void InvokeAsync(InvokeRequest request, AmazonServiceCallback<InvokeRequest, InvokeResponse> callback);
    }

    public class AmazonLambdaClient : IAmazonLambda
    {
        static readonly Dictionary<string, Func<string, string>> functions = new Dictionary<string, Func<string, string>>();

        /// <summary>Registers the function run for InvokeAsync calls by this name: request payload in, reply out.</summary>
        public static void RegisterFunction(string name, Func<string, string> handler)
        {
            functions[name] = handler;
        }

        public AmazonLambdaClient(CognitoAWSCredentials credentials, RegionEndpoint region)
        {
            Credentials = credentials;
            Region = region;
        }

        public CognitoAWSCredentials Credentials { get; }
        public RegionEndpoint Region { get; }

        /// <summary>Runs the registered function at once and hands its reply, or the failure, to callback.</summary>
        public void InvokeAsync(InvokeRequest request, AmazonServiceCallback<InvokeRequest, InvokeResponse> callback)
        {
            var result = new AmazonServiceResult<InvokeRequest, InvokeResponse> { Request = request };
            // Nothing here reads InvocationType, so Event and DryRun calls run the function and
            // get its reply like RequestResponse; real Lambda runs nothing on DryRun and returns
            // no payload for Event.
            if (!functions.TryGetValue(request.FunctionName ?? "", out var handler))
                result.Exception = new ResourceNotFoundException("Function not found: " + request.FunctionName);
            else
            {
                try
                {
                    var payload = new MemoryStream();
                    byte[] reply = Encoding.UTF8.GetBytes(handler(request.Payload) ?? "");
                    payload.Write(reply, 0, reply.Length);
                    // The status is 200 for every invocation type, where real Lambda answers 202
                    // for Event and 204 for DryRun.
                    result.Response = new InvokeResponse { Payload = payload, StatusCode = 200 };
                }
                catch (Exception e)
                {
                    result.Exception = e;
                }
            }
            callback?.Invoke(result);
        }
    }
}

namespace Amazon.Lambda.Model
{
    public class InvokeRequest
    {
        public string FunctionName { get; set; }
        public string Payload { get; set; }
        public InvocationType InvocationType { get; set; }
    }

    public class InvokeResponse
    {
        public MemoryStream Payload { get; set; }
        public int StatusCode { get; set; }
    }

    public class ResourceNotFoundException : Exception
    {
        public ResourceNotFoundException(string message) : base(message)
        {
        }
    }
}
