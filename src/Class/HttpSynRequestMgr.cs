/*
 * Queues HTTP GET and POST requests and runs at most two at a time with .NET's asynchronous
 * HttpWebRequest. Each result is handed to the caller's callback from a timer tick rather than
 * from the network threads. StartHttpRequest takes a pooled RequestInfo, appends it to a list and
 * starts a polling timer if none is running. Each Tick starts entries at the front of the list up
 * to the limit, and reports, removes and pools every started entry that is no longer requesting.
 * Inside RequestInfo, thread-pool callbacks for the request stream, the response and the timeout
 * talk back only by writing the result fields and then clearing IsRequesting.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Net;
using System.Net.Security;
using System.Collections.Generic;
using UnityEngine;

/*
    使用.Net方式http请求
*/
public class HttpSynRequestMgr : Singleton<HttpSynRequestMgr>
{
    /// <summary>
    /// Polling period in unscaled seconds; 0.05 means the list is checked about 20 times a second.
    /// </summary>
    private const float REQUEST_UPDATE_INTERVAL = 0.05f;                //轮询间隔
    /// <summary>
    /// Caps how many entries at the head of the list ProcessRequestList will start; it is also the
    /// initial capacity of the buffer list.
    /// </summary>
    private const int MAX_REQUEST_THREADS_COUNT = 2;                    //最大并发请求数
    /// <summary>
    /// Size of each buffer made by AddReadBuffer: 65536 bytes, which is 64 KiB.
    /// </summary>
    private const int DEFAULT_BUFFER_SIZE = 65536;                      //默认缓冲区大小
    /// <summary>
    /// One pooled request, holding the URL, the optional POST body and the callback, plus the state
    /// shared between the main thread and the thread-pool callbacks.
    /// </summary>
    public class RequestInfo
    {
        /// <summary>
        /// Milliseconds given to RegisterWaitForSingleObject; if the async wait handle isn't
        /// signaled within 10 s, BeginGetResponseTimeOut aborts the request.
        /// </summary>
        private const uint MAX_WAIT_TIME = 10000;       //等待请求最大时间

        public string URL { get { return _url; } }
        //断点续传暂不支持
        private string _url = string.Empty;
        private string _postContent = string.Empty;
        private Callback<bool, string> _callbackFunc;


        /// <summary>
        /// True from BeginRequest until a response, failure or timeout clears it;
        /// ProcessRequestList treats a started entry with false here as finished, whether or not it
        /// succeeded.
        /// </summary>
        public bool IsRequesting
        {
            get { return _isRequesting == 1; }
            // Interlocked.Exchange makes the write from a thread-pool callback atomic, so the
            // polling thread sees either the old value or the new one.
            private set { Interlocked.Exchange(ref _isRequesting, value ? 1 : 0); }
        }
        private int _isRequesting = 0;

        public bool IsSuccess { get { return _isSuccess; } }
        /// <summary>
        /// Written only by FinishRequest and reset by Clear; while true, BeginRequest returns at
        /// once.
        /// </summary>
        private bool _isSuccess = false;

        //发请求的二进制数据 POST URL已经调整为字符串格式
        private byte[] _content;

        //读取文件或HTTP请求数据的缓冲区
        public byte[] ReadBuffer { get { return _readBuffer; } }
        private byte[] _readBuffer;

        //web请求
        private HttpWebRequest _webRequest;
        //web响应
        private HttpWebResponse _webResponse;
        //总数据量
        private long _totalBytes;
        //已接受数据量
        private long _bytesRead;

        //返回数据
        public string ResponseString { get { return _responseString; } }
        private string _responseString = string.Empty;
        //文件写入流
        private Stream _destStream;

        public RequestInfo() { }
        /// <summary>
        /// Only stores the inputs and starts nothing; an empty postContent makes BeginRequest send
        /// a GET, and any other string makes it send a POST.
        /// </summary>
        public void Init(string url, Callback<bool, string> callbackFunc = null, string postContent = "")
        {
            _url = url;
            _postContent = postContent;
            _callbackFunc = callbackFunc;

        }

        /// <summary>
        /// Used as the pool's release action, so a reused entry starts with no result, no
        /// connection objects and IsRequesting false.
        /// </summary>
        public void Clear()
        {
            _url = string.Empty;
            _isRequesting = 0;
            _isSuccess = false;
            _content = null;
            _readBuffer = null;
            _webRequest = null;
            _webResponse = null;
            _responseString = string.Empty;
            _destStream = null;
        }
        
        /// <summary>
        /// Starts the exchange and returns at once; the outcome arrives later through ResCallback,
        /// the timeout or the catch blocks, and each of these clears IsRequesting. A repeat call
        /// while in flight or after success sends nothing.
        /// </summary>
        public void BeginRequest()
        {
            //防止AB覆盖重复请求
            if (_isSuccess)
            {
                return;
            }

            if (this.IsRequesting)
            {
                return;
            }

            this.IsRequesting = true; //发送请求
            _isSuccess = false;
            // The buffer is removed from the manager's list, so no two requests share one array.
            _readBuffer = Singleton<HttpSynRequestMgr>.Instance.AcquireReadBuffer();
             
            try
            {
                //如果判断需要进行https请求，可查看http://stackoverflow.com/questions/4738204/how-could-i-make-https-request-from-my-plugin
                if (!string.IsNullOrEmpty(ResourceDownloadManager.Instance.httpsReg.Match(_url)+""))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ResourceDownloadManager.CheckValidationResult);
                }
                // A malformed URL makes Create throw, and the general catch below then clears
                // IsRequesting, so the next tick reports a failure.
                _webRequest = (HttpWebRequest)HttpWebRequest.Create(_url);
                _webRequest.ProtocolVersion = HttpVersion.Version11;

                //发送POST数据 必须转换为UTF-8数据进行提交，否则得到的可能是服务器默认编码Latin-1格式的错误数据，跟edit Microsoft文本编辑器特性类似
                if (!string.IsNullOrEmpty(_postContent))
                {
                    _webRequest.Method = "POST";
                    _webRequest.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";

                    // ContentLength must be the byte count, not the string length: a Chinese
                    // character is one char but three UTF-8 bytes.
                    _content = System.Text.Encoding.UTF8.GetBytes(_postContent);
                    _webRequest.ContentLength = _content.Length;

                    // For a POST the response is requested only after the body is written in
                    // BeginPostRequestStreamCallBack; this wait times out the step of getting the
                    // request stream.
                    IAsyncResult result = _webRequest.BeginGetRequestStream(BeginPostRequestStreamCallBack, null);
                    // With executeOnlyOnce set to true, the wait callback runs once, either when
                    // the handle signals or when the 10 s run out.
                    ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, BeginGetResponseTimeOut, _webRequest, MAX_WAIT_TIME, true);
                }
                else
                {
                    // A GET has no body, so it goes straight to the response step with the same 10
                    // s wait.
                    IAsyncResult result = _webRequest.BeginGetResponse(ResCallback, null);
                    ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, BeginGetResponseTimeOut, _webRequest, MAX_WAIT_TIME, true);
                }
            }
            catch (WebException networkEx)
            {
                // Abort ends any asynchronous operation already begun on this request, so no later
                // callback carries on with it.
                if (_webRequest != null)
                {
                    _webRequest.Abort();
                }
                // Clearing the flag without FinishRequest leaves _isSuccess false, so the next
                // tick delivers a failure with an empty response string.
                this.IsRequesting = false;
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("BeginGetResponse web exception. message: {0}, status: {1}.", networkEx.Message, networkEx.Status));
                }
                return;
            }
            catch (Exception ex)
            {
                if (_webRequest != null)
                {
                    _webRequest.Abort();
                }
                this.IsRequesting = false;
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("BeginGetResponse exception. source: {0}, message: {1}.", ex.Source, ex.Message));
                }
                return;
            }
        }

        //http post请求回调
        private void BeginPostRequestStreamCallBack(IAsyncResult asyncResult)
        {
            Stream stream = null;
            try
            {
                stream = _webRequest.EndGetRequestStream(asyncResult);
                stream.Write(_content, 0, _content.Length);
                stream.Close();
                IAsyncResult result = _webRequest.BeginGetResponse(ResCallback, null);
                ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, BeginGetResponseTimeOut, _webRequest, MAX_WAIT_TIME, true);
            }
            catch(Exception)
            {
                if(stream != null)
                {
                    stream.Close();
                }                
                _webRequest.Abort();
                this.IsRequesting = false;
                return;
            }
        }

        /// <summary>
        /// Also called when the handle signals in time, with isTimeOut false, and then it does
        /// nothing. On a timeout it aborts the request and clears the flag, so the
        /// FinishRequest(false) that follows returns early.
        /// </summary>
        private void BeginGetResponseTimeOut(System.Object state, bool isTimeOut)
        {
            if (!isTimeOut)
            {
                return;
            }
            _webRequest.Abort();
            this.IsRequesting = false;
        }

        //http请求回调
        private void ResCallback(IAsyncResult asyncResult)
        {
            try
            {
                _webResponse = (HttpWebResponse)_webRequest.EndGetResponse(asyncResult);
                StreamReader sr = new StreamReader(_webResponse.GetResponseStream());
                _responseString = sr.ReadToEnd();
                sr.Close();
                FinishRequest(true);
            }
            catch(Exception)
            {
                FinishRequest(false);
            }
        }

        /// <summary>
        /// The lock and the IsRequesting check let only the first finisher set the result. If a
        /// timeout has already cleared the flag, a response that arrives later still leaves
        /// _isSuccess false.
        /// </summary>
        private void FinishRequest(bool isSuccess)
        {
            lock (this)
            {
                if (!this.IsRequesting)
                {
                    return;
                }

                if (_webResponse != null)
                {
                    _webResponse.Close();
                }

                if (_destStream != null)
                {
                    _destStream.Close();
                }
                _isSuccess = isSuccess;
                // The flag is cleared after _isSuccess is written, so the result is in place
                // before the entry can count as finished.
                this.IsRequesting = false;
            }
        }
        /// <summary>
        /// Called by ProcessRequestList after the request has stopped; on failure, _responseString
        /// is usually empty.
        /// </summary>
        public void DoCallback()
        {
            if(_callbackFunc != null)
            {
                _callbackFunc(_isSuccess, _responseString);
            }
        }
    }

    #region 数据

    /// <summary>
    /// The pool has no creation hook (null) and runs Clear on every entry it takes back.
    /// </summary>
    private ObjectPool<RequestInfo> _httpRequestPool = new ObjectPool<RequestInfo>
    (
        null,
        l => l.Clear()
    );

    /// <summary>
    /// A stack of reusable buffers: AcquireReadBuffer pops from the end.
    /// </summary>
    private List<byte[]> _readBuffers = new List<byte[]>(MAX_REQUEST_THREADS_COUNT);

    //当前请求文件信息列表
    private List<RequestInfo> _httpRequestList = new List<RequestInfo>();
    //当前正在请求的文件数量
    private int _curRequestingCount = 0;

    private Dictionary<string, bool> _finishedRequest = new Dictionary<string, bool>();

    #endregion
    #region 公有函数
    protected override void Awake()
    {
        base.Awake();
        //增加2个读缓存区，防止网络加载与文件保存竞争
        AddReadBuffer();
        AddReadBuffer();
    }

    /// <summary>
    /// Only the polling timer is cancelled; requests already in flight are left alone.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    private void AddReadBuffer()
    {
        _readBuffers.Add(new byte[DEFAULT_BUFFER_SIZE]);
    }

    /// <summary>
    /// Returns false only for a null or empty URL. Otherwise it queues the request and returns true
    /// without sending anything; the send happens on a later Tick. Repeated URLs become separate
    /// entries.
    /// </summary>
    public bool StartHttpRequest(string url, Callback<bool, string> callBackFunc, string postContent = "")
    {
        if(string.IsNullOrEmpty(url))
        {
            return false;
        }

        if (_finishedRequest.ContainsKey(url))
            _finishedRequest.Remove(url);
        
        RequestInfo requestInfo = _httpRequestPool.Get();
        requestInfo.Init(url, callBackFunc, postContent);
        _httpRequestList.Add(requestInfo);

        if (_timer == null)
        {
            // The timer is created lazily here and Tick cancels it when the list empties, so
            // nothing polls while idle.
            _timer = TimerEventMgr.Instance.Add(0, Tick, 0, REQUEST_UPDATE_INTERVAL, TimeType.Unscaled);
        }
        return true;
    }
    private TimerEvent _timer;

    #endregion
    #region 私有函数

    /// <summary>
    /// Runs on each timer tick; an empty list also drops the timer reference, so the next
    /// StartHttpRequest creates a new one.
    /// </summary>
    private void Tick()
    {
        //请求列表为空则取消计时器
        if(_httpRequestList.Count == 0)
        {
            _timer.Cancel();
            _timer = null;
            return;
        }        
        ProcessRequestList();
    }

    //请求列表处理
    private void ProcessRequestList()
    {

        //开始请求数
        int beginIndex = Mathf.Min(MAX_REQUEST_THREADS_COUNT, _httpRequestList.Count);

        //发送请求
        //从_curRequestingCount索引开始向前发送请求，相当于请求FIFO队列，因为队列排后的未经检测和设置状态
        for (int i = _curRequestingCount; i < beginIndex; ++i)
        {
            // Indices below _curRequestingCount are already started. With five queued and none
            // started, this starts entries 0 and 1 and leaves _curRequestingCount at 2, while
            // entries 2 to 4 wait.
            _httpRequestList[i].BeginRequest();
            _curRequestingCount += 1;
        }

        //检查完成请求
        //从头索引开始向后检查和调用回调，移除相应的请求项
        //1. 正确获取索引后调用回调函数，再移除出请求项
        //2. 考虑到unity3d uguitext的修改必须在主线程中，所以定义一个提交请求函数，拆分函数
        //3. 正确获取索引后调用列入文件请求事件，再移除出请求项，交于downloadfilemanager在主线程中实行，保证线程稳定
        for (int i = 0; i < _curRequestingCount; ++i)
        {
            RequestInfo item = _httpRequestList[i];
         
            // A started entry whose IsRequesting is false has succeeded, failed or timed out. Its
            // callback runs here on the timer's thread before the entry leaves the list.
            if (!item.IsRequesting)
            {
                //执行回调
                item.DoCallback();
                //减少正在请求的数目
                _curRequestingCount -= 1;
                //若是完成请求或中断请求都移除
                _httpRequestList.RemoveAt(i);
                // Release runs Clear through the pool's release action.
                _httpRequestPool.Release(item);
            }
        }
    }
    #endregion

    /// <summary>
    /// Pops the last buffer, and allocates a new 64 KiB one when none are left, so it never returns
    /// null.
    /// </summary>
    public byte[] AcquireReadBuffer()
    {
        if(_readBuffers.Count == 0)
        {
            AddReadBuffer();
        }
        int idx = _readBuffers.Count-1;
        byte []buffer = _readBuffers[idx];
        _readBuffers.RemoveAt(idx);
        return buffer;
    }

}
