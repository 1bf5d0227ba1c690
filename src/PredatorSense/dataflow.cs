/*
 * One key assignment handed from the assignment dialog to the main windows through
 * Application.Current.Properties["sendData"]: the type label, the shown name, the data (a function
 * tag or a macro path) and the key location that it belongs to.
 */
namespace PredatorSense
{
    public class dataflow
    {
        private object type;
        private object name;
        private object data;
        private object location;

        public void setData(object type, object name, object data)
        {
            this.type = type;
            this.name = name;
            this.data = data;
        }

        public void setLocation(string location)
        {
            this.location = location;
        }

        public string getType()
        {
            return type?.ToString() ?? string.Empty;
        }

        public string getName()
        {
            return name?.ToString() ?? string.Empty;
        }

        public string getdata()
        {
            return data?.ToString() ?? string.Empty;
        }

        public object getloc()
        {
            return location;
        }
    }
}
