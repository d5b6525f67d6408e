/*
 * Pairs a payload with a DialogResultEnum outcome. The parameterless constructor sets Failed, the
 * one-argument constructor leaves Result at default(DialogResultEnum), and the two-argument
 * constructor sets both.
 */
#region Using Directives
#endregion
namespace Zendanix.Belmerel.Shared
    {
    public class DialogData<T>
        {
        public T Data
            {
            get;
            set;
            }

        public DialogResultEnum Result
            {
            get;
            set;
            }

        public DialogData()
            {
            Result = DialogResultEnum.Failed;
            }

        public DialogData(T data)
            {
            Data = data;
            }

        public DialogData(T data, DialogResultEnum result)
            {
            Data = data;
            Result = result;
            }

        }
    }
