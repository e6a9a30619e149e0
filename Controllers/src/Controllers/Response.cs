namespace Controllers
{
    /// <summary>
    /// What an ApiController call gives back: the message is one of the Messages constants, and
    /// value is set only with Messages.OK.
    /// </summary>
    public class Response<T>
    {
        public T value;
        public string message;

        public Response(string message)
        {
            this.message = message;
        }

        public Response(T value, string message)
        {
            this.value = value;
            this.message = message;
        }
    }
}
