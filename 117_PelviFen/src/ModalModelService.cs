/*
 * Lists model files in a project subfolder and keeps the current model's name as a plain string.
 * GetAllModel takes the folder and the extension from ObdeVio.MultiLanguage text ids, the same ids
 * ModalModel's static constructor reads, and returns one ModalModel per matching file. It returns
 * null when no project is set or when listing throws (after logging), and an empty list when the
 * folder is missing. The project event handlers are subscribed but have empty bodies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Algorithm;
using ObdeVio;

namespace PelviFen
{
    public class ModalModelService : IModalModel
    {
        public ModelGlobalParam ModelParam { get; set; }

        protected IProject m_Project = null;
        public void SetProject(IProject project)
        {
            m_Project = project;
            m_Project.EventProjectOpen += new EventHandler<EventArgs>(Project_EventProjectOpen);

            m_Project.EventProjectClosing += new EventHandler<EventArgs>(Project_EventProjectClosing);
        }

        private void Project_EventProjectClosing(object sender, EventArgs e)
        {
          
        }

        private void Project_EventProjectOpen(object sender, EventArgs e)
        {  

        
        }

        //默认路径->Model,读取所有的模型文件
        public List<ModalModel> GetAllModel()
        {
            string projectDir;
            if(m_Project != null)
            {
                projectDir = m_Project.GetProjectDir();
                try
                {
                    // Uses Path.Combine, so unlike ModalDataService no trailing separator is
                    // needed on the project folder.
                    string doeDir = Path.Combine(projectDir, ObdeVio.MultiLanguage.GetText(4438));

                    List<ModalModel> fileList = new List<ModalModel>();

                    if (Directory.Exists(doeDir))
                    {
                        string[] files = Directory.GetFiles(doeDir, "*" + ObdeVio.MultiLanguage.GetText(4402));
                        if (files != null)
                        {
                            foreach (string path in files)
                            {
                                // Name is the file name without its extension, and Path keeps the
                                // full path returned by GetFiles.
                                ModalModel file = new ModalModel() { Name = Path.GetFileNameWithoutExtension(path), Path = path};
                                fileList.Add(file);
                            }
                        }
                    }
                    return fileList;
                }
                catch (Exception ex)
                {
                    Utility.WriteLog(string.Format("LoadModelFiles Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Error);
                    return null;
                }
            }

            return null;
        }


        /// <summary>
        /// Held only in memory. The empty open and closing handlers leave it unchanged across
        /// project switches, and nothing checks it against GetAllModel.
        /// </summary>
        private string m_CurrentModel;

        //获取当前模型文档
        public string GetCurrentModel()
        {
            return m_CurrentModel;
        }

        public void ChangeCurrentModel(string name)
        {
            m_CurrentModel = name;         
        }
    }
}
