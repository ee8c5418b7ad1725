/*
 * A Logs table row; LogService inserts all four fields, but its query fills only Message and
 * InsertedOn.
 */
using System;

namespace SharedLibrary.Model
{
    public class LogModel
    {
        public string Message { get; set; }
        public string ApplicationVersion { get; set; }
        public string MachineName { get; set; }
        public DateTime InsertedOn { get; set; }
    }
}
