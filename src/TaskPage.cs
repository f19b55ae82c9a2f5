/*
 * Keeps one task of type T per session, stored under the type's simple name, so every page sharing
 * T sees the same task object. StartTask creates or reuses the task. CurrentTask reads it and
 * redirects to main.htm when it is absent. CompleteTask removes it, then redirects to its
 * CompleteUrl.
 */
using EVT.RetailFramework.Entities;
using EVT.RetailFramework.BusinessTypes;
using System.Web.UI.WebControls;
namespace HandheldApp
{
    using EVT.RetailFramework;

    public class TaskPage<T> : System.Web.UI.Page
        where T : Task, new()
    {
        public T StartTask(bool useExisting)
        {
            T task = Session[typeof(T).Name] as T;
            // Passing false replaces any stored task with a fresh one, which drops its earlier
            // state.
            if (task == null || !useExisting)
            {
                task = new T();
                Session[typeof(T).Name] = task;
            }
            return task;
        }
        public T CurrentTask
        {
            get
            {
                T task = Session[typeof(T).Name] as T;

                if (task == null)
                {
                    // an attempt to access the task without starting it.
                    // redirect back to main.
                    Response.Redirect("main.htm");
                }

                return task;
            }
        }
        public void CompleteTask()
        {
            T task = Session[typeof(T).Name] as T;
            if (task != null)
            {
                // The task is removed before the redirect, so a later visit to a page of this task
                // finds none and is sent to main.htm.
                Session[typeof(T).Name] = null;
                Response.Redirect(task.CompleteUrl);
            }
            else 
                Response.Redirect("main.htm");
        }
        public void ClearTask()
        {
            Session[typeof(T).Name] = null;
        }
    }
}
