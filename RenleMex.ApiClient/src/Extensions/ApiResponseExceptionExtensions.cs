/*
 * Tells whether an API failure came from an HTTP 401 answer; with no HTTP response attached it
 * reports false.
 */
namespace RenleMex.ApiClient.Extensions
{
  public static class ApiResponseExceptionExtensions
  {
    public static bool IsUnauthorized(this ApiResponseException exception)
    {
      if (exception.HttpResponse == null)
        return false;

      return (int)exception.HttpResponse.StatusCode == 401;
    }
  }
}
