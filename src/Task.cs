/*
 * Base for a page task that lives in session state. It holds the URL to go to when the task
 * completes, and an error URL that defaults to main.htm unless the two-argument constructor sets
 * it.
 */
using System;

namespace HandheldApp
{
    public abstract class Task
    {
        private string completeUrl;
        private string errorUrl = "main.htm";

        protected Task(String completeUrl)
        {
            this.completeUrl = completeUrl;
        }

        protected Task(String completeUrl, String errorUrl)
        {
            this.completeUrl = completeUrl;
            this.errorUrl = errorUrl;
        }

        public string ErrorUrl
        {
            get { return errorUrl; }
            set { errorUrl = value; }
        }

        public string CompleteUrl
        {
            get { return completeUrl; }
            set { completeUrl = value; }
        }
    }

}
