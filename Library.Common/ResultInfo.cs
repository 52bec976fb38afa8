/*
 * Holds a message and a result object, both fixed at construction. T must be a class with a
 * parameterless constructor.
 */
namespace Library.Common
{
    public class ResultInfo<T> where T : class, new()
    {
        public string Message { get; private set; }

        public T Result { get; private set; }

        public ResultInfo(string message, T result)
        {
            Message = message;
            Result = result;
        }
    }
}
