/*
 * Stores sets of mode shapes as files with a fixed suffix in the project's modal folder, and
 * lists, reads, deletes and writes them. DefaultDir is null whenever no project is open. Every
 * method checks the project state first and then returns an empty list, null or false, or does
 * nothing. AddShape names the file after ShapeName. When append is set and the file exists, it
 * first merges the stored modes with the new ones, sorted by frequency and renumbered.
 * ModalShapeArchive performs the actual reading and writing.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using System.IO;

namespace PelviFen
{
    public class ModalShapeService : IModalShape
    {
        /// <summary>
        /// Listing strips this suffix, and reading, deleting and writing add it back to the bare
        /// name.
        /// </summary>
        private const string MODAL_PARAM_SUFFIX = ".dhmp";
        public ModelGlobalParam ModelParam { get; set; }

        protected IProject m_Project = null;
        public void SetProject(IProject project)
        {
            m_Project = project;
            // Only the open event is handled; there is no closing handler because the service
            // keeps no per-project state.
            m_Project.EventProjectOpen += new EventHandler<EventArgs>(Project_EventProjectOpen);
        }
        private void Project_EventProjectOpen(object sender, EventArgs e)
        {
            string modelDir = DefaultDir;
            if (!string.IsNullOrEmpty(modelDir) && !Directory.Exists(modelDir))
            {
                Directory.CreateDirectory(modelDir);
            }
        }

        public List<string> GetAllShape()
        {
            List<string> shapes = new List<string>();
            //获取所有的对象
            if ((m_Project != null) && m_Project.IsOpen())
            {
                string modeDir = DefaultDir;
                if (Directory.Exists(modeDir))
                {
                    DirectoryInfo theFolder = new DirectoryInfo(modeDir);
                    FileInfo[] dirInfo = theFolder.GetFiles("*" + MODAL_PARAM_SUFFIX);
                    foreach (FileInfo info in dirInfo)
                    {
                        // Cuts the name at the first occurrence of the suffix, so "Bench.dhmp"
                        // lists as "Bench".
                        shapes.Add(info.Name.Remove(info.Name.IndexOf(MODAL_PARAM_SUFFIX)));
                    }
                }
            }
            return shapes;
        }

        public ModalShape GetShape(string name)
        {
            ModalShape shape = null;

            if ((m_Project != null) && m_Project.IsOpenProject())
            {
                string path = Path.Combine(DefaultDir, name + MODAL_PARAM_SUFFIX);
                // A missing file gives null rather than an empty ModalShape.
                if (File.Exists(path))
                {
                    shape = ModalShapeArchive.Read(path);
                }
            }
            return shape;
        }

        public void DelShape(string name)
        {
            //获取所有的对象
            if ((m_Project != null) && m_Project.IsOpenProject())
            {
                string path = Path.Combine(DefaultDir, name + MODAL_PARAM_SUFFIX);

                if (File.Exists(path))
                {
                    // Delete failures are swallowed, and callers get no result to check.
                    try
                    {
                        File.Delete(path);
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
        }
        public bool AddShape(ModalShape shape, bool append = false)
        {
            if (shape == null || string.IsNullOrEmpty(shape.ShapeName))
            {
                return false;
            }
            //获取所有的对象
            if (m_Project == null ||!m_Project.IsOpenProject() )
            {
                return false;
            }

            string shapeDir = DefaultDir;           
            if (!Directory.Exists(shapeDir))
            {
                Directory.CreateDirectory(shapeDir);
            }     

            // Path is set on the caller's object even when the merged copy is what gets written.
            shape.Path = Path.Combine(shapeDir, shape.ShapeName + MODAL_PARAM_SUFFIX);
            ModalShape modalShape = (append && File.Exists(shape.Path)) ? Merge(shape.Path, shape) : shape;

            return ModalShapeArchive.Write(modalShape);
        }

        /// <summary>
        /// For example, stored modes at 10 Hz and 30 Hz plus a new mode at 20 Hz give the order 10,
        /// 20, 30 with Model 0, 1, 2. An unreadable file (null) means the new shape is written as
        /// is and replaces the file.
        /// </summary>
        private ModalShape Merge(string path, ModalShape modalShape)
        {
            ModalShape fileShape = ModalShapeArchive.Read(path);
            if (fileShape == null)
            {
                return modalShape;
            }

            int nOldCount = fileShape.GetShapeCount();
            int nNewCount = modalShape.GetShapeCount();

            ModalSingleShape[] modalShapeArr = new ModalSingleShape[nOldCount + nNewCount];

            //建立副本
            for (int i = 0; i < nOldCount; ++i)
            {
                // GetShape(i) looks modes up by Model, which equals the position for shapes built
                // through AddShape and DelShape.
                modalShapeArr[i] = fileShape.GetShape(i);
            }
            for (int i = nOldCount; i < nOldCount + nNewCount; ++i)
            {
                modalShapeArr[i] = modalShape.GetShape(i - nOldCount);
            }
            //频率排序
            Array.Sort<ModalSingleShape>(modalShapeArr, ModalSingleShape.CompareByFreq);
            ModalShape secShape = new ModalShape();
            for (int i = 0; i < nOldCount + nNewCount; ++i)
            {
                // AddShape renumbers the same ModalSingleShape objects, so the caller's modes also
                // get new Model values.
                secShape.AddShape(modalShapeArr[i]);
            }
            secShape.ShapeName = fileShape.ShapeName;
            secShape.Path = path;
            return secShape;
        }


        public string DefaultDir
        {
            get
            {
                if (m_Project == null || !m_Project.IsOpenProject())
                {
                    return null;
                }
                else
                {
                    // Joined with Path.Combine, so no trailing separator is added.
                    return Path.Combine(m_Project.GetProjectDir(), ModelGlobalParam.MODAL_DIR);
                }
            }
        }
    }
}
