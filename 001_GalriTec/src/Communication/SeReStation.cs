using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GalriTec.Communication
{
    /// <summary>
    /// Buffer between the code that produces outgoing messages and the sender, which takes the
    /// whole queue in one call.
    /// </summary>
    public class SeReStation
    {
        #region 快速读写数据存放队列
        private List<TransmitMessage> sendQuickList;

        /// <summary>
        /// 发送队列
        /// </summary>
        public List<TransmitMessage> SendQuikList
        {
            get { return sendQuickList; }
        }

        #endregion

        public SeReStation()
        {
            sendQuickList = new List<TransmitMessage>();
        }

        #region 添加数据

        /// <summary>
        /// 发送的数据添加消息队列
        /// </summary>
        /// <param name="list"></param>
        public void AddSendData(List<TransmitMessage> list)
        {
            List<TransmitMessage> list1;
            try
            {
                // Uses the same lock as GetQuickSendData and ClearSendList, so adding to the queue
                // and draining it never run at the same time.
                Monitor.Enter(this);
                // A null or empty list leaves the queue as it was.
                if (list != null && list.Count != 0)
                {
                    //消息队列添加
                    list1 = list.ToList<TransmitMessage>();
                    sendQuickList.AddRange(list1);
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        #endregion

        #region 获取数据
        /// <summary>
        /// 获取发送数据队列
        /// </summary>
        public List<TransmitMessage> GetQuickSendData()
        {
            List<TransmitMessage> list = null;
            try
            {
                Monitor.Enter(this);

                if (sendQuickList != null && sendQuickList.Count != 0)
                {
                    // The messages are copied and the queue is cleared inside one lock, so each
                    // message goes to exactly one caller.
                    list = new List<TransmitMessage>();
                    //传递消息队列
                    list.AddRange(sendQuickList);
                    sendQuickList.Clear();
                    return list;
                }
                else
                {
                    // An empty queue gives null, not an empty list; callers must check for null.
                    return null;
                }

            }
            finally
            {
                Monitor.Exit(this);
            }
        }


        /// <summary>
        /// 清空等待列表
        /// </summary>
        public void ClearSendList()
        {
            try
            {
                Monitor.Enter(this);
                sendQuickList.Clear();
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// 发送队列长度
        /// </summary>
        /// <returns></returns>
        public bool GetQueueCount()
        {
            // Returns true while 2000 or fewer messages are waiting; false means the queue is over
            // that limit.
            if (sendQuickList.Count > 2000)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        #endregion
    }
}
