// Stand-in for the game's API server, loopback only: POST /login answers the JSON of a file,
// read at each request; POST /events prints each event on one line and keeps it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public class GameServer
{
    // "event NAME: VALUES" for each event received, in order.
    public readonly List<string> Events = new List<string>();
    private readonly HttpListener listener = new HttpListener();
    private readonly string loginFile;

    public GameServer(int port, string loginFile)
    {
        this.loginFile = loginFile;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public void Start()
    {
        listener.Start();
        Thread thread = new Thread(Serve);
        thread.IsBackground = true;
        thread.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    private void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }

            try
            {
                Answer(context);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    private void Answer(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
        string answer = "{}";
        if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/login")
        {
            string fields = "";
            foreach (string name in form.AllKeys)
            {
                fields += " " + name + "=" + form[name];
            }

            Console.WriteLine("login:" + fields);
            answer = File.ReadAllText(loginFile);
        }
        else if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/events")
        {
            string line = "event " + form["event"] + ": " + form["values"];
            lock (Events)
            {
                Events.Add(line);
            }

            Console.WriteLine(line);
        }
        else
        {
            context.Response.StatusCode = 404;
            answer = "";
        }

        byte[] bytes = Encoding.UTF8.GetBytes(answer);
        context.Response.ContentType = "application/json";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}
