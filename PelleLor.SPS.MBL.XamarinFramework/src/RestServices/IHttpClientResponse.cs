/*
 * Defines the HTTP verbs and a response that pairs a status code and text description with typed
 * data.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.RestServices
{
    using System.Net;

    public enum HttpMethods
    {
        Get,
        Post,
        Put,
        Delete
    }

    public interface IHttpClientResponse<T>
    {
        HttpStatusCode StatusCode { get; set; }
        T Data { get; set; }
        string Description { get; set; }
    }
}
