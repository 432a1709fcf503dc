    /// <summary>
    /// Two bare data holders, each with a single public string field.
    /// </summary>
    class itemmodel
    {
        public string error;

    }

    public class Data
    {
        public string id;
    }
