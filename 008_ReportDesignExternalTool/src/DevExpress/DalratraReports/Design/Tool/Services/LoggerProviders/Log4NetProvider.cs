/*
 * Adapts log4net to the tool's logger abstraction. InitializeLogger loads log4net.config from the
 * current working directory and points the file of the appender named "RollingFile" at the given
 * path. It then configures log4net for the entry assembly's repository from that edited XML.
 * GetLogger wraps a log4net logger for a type in Log4NetLogger, which forwards Error, Info and
 * Warn one to one.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using log4net.Config;

namespace DevExpress.DalratraReports.Design.Tool.Services.LoggerProviders
{
    class Log4NetProvider : LoggerProvederBase
    {
        public override ILog GetLogger(Type type)
        {
            return new Log4NetLogger(log4net.LogManager.GetLogger(type));
        }

        public override void InitializeLogger(string logFilePath)
        {
            XmlDocument xd = new XmlDocument();
            // With no resolver, parsing does not fetch external resources such as DTDs or external
            // entities.
            xd.XmlResolver = null;
            xd.LoadXml(File.ReadAllText("log4net.config"));

            try
            {
                // Any exception while rewriting the appender is only written to the console, and
                // configuration still runs on the document as it stands.
                foreach (XmlElement el in xd.DocumentElement.ChildNodes)
                {
                    if (el.Name == "appender" && el.Attributes["name"].Value == "RollingFile")
                    {
                        foreach (XmlNode node in el.ChildNodes)
                        {
                            if (node.Name == "file")
                            {
                                // The old file element is removed, and a new one holding
                                // logFilePath is appended at the end of the appender, so the
                                // element's position can change.
                                el.RemoveChild(node);
                                var fileElement = xd.CreateElement("file");
                                var fileTextNode = xd.CreateTextNode(logFilePath);
                                el.AppendChild(fileElement);
                                el.LastChild.AppendChild(fileTextNode);
                                // The break is required: the child list being enumerated was just
                                // changed, so the loop must stop.
                                break;
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(String.Format("Log4NetProvider.InitializeLogger: ERROR: {0}", ex));
            }
            // Runs even if the rewrite failed, so log4net is still configured from the file's own
            // settings.
            XmlConfigurator.Configure(log4net.LogManager.GetRepository(Assembly.GetEntryAssembly()), xd.DocumentElement);

        }

        public override void Dispose()
        {
        }
    }

    public class Log4NetLogger : ILog, IDisposable
    {
        private log4net.ILog log4netLogger;
        public Log4NetLogger(log4net.ILog log4netLogger)
        {
            this.log4netLogger = log4netLogger;
        }

        public void Error(string msg)
        {
            log4netLogger.Error(msg);
        }

        public void Info(string msg)
        {
            log4netLogger.Info(msg);
        }

        public void Warn(string msg)
        {
            log4netLogger.Warn(msg);
        }

        public void Dispose()
        {

        }
    }
}
