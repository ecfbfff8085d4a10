/*
 * Computes a modal mass from a mode shape and per-point masses entered by the user. Init creates
 * one QualityItem per shape point, labelled with the given tags, and copies the shape. Caculate
 * reads each item's Quality into a vector, gets a mass matrix and the modal mass from PureModal,
 * and publishes the mass through FinalMMDisplay. Caculate returns false until Init has supplied a
 * non-empty shape.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Algorithm;
using ZalneBex;
using ObdeVio;

namespace ViewControl
{
    public class QualityAnalysis : NotifyPropertyChanged
    {
        ObservableCollection<QualityItem> qualityItems = new ObservableCollection<QualityItem>();
        private float[] shapeamp;

        private float finalMM;
        /// <summary>
        /// The notification names FinalMMDisplay because that string property is how finalMM is
        /// exposed to bindings.
        /// </summary>
        private void UpdateMM(float mm)
        {
            this.finalMM = mm;
            OnPropertyChanged("FinalMMDisplay");
        }
        public string FinalMMDisplay { get { return this.finalMM.ToString(); } }

        public int Size 
        { 
            get
            {
                // Length of the copied shape, or 0 before the first Init.
                return null == this.shapeamp ? 0 : this.shapeamp.Length;
            }
        }

        public void Init(float[] shapeData, int[] tags)
        {
            // Items are rebuilt only when the point count changes, so masses already entered
            // survive a repeat Init with the same count. tags must hold at least shapeData.Length
            // entries.
            if (this.Size != shapeData.Length)
            {
                this.QualityItems.Clear();
                for (int i = 0; i < shapeData.Length; i++)
                    this.QualityItems.Add(new QualityItem { ID = tags[i] });
                this.shapeamp = new float[shapeData.Length];
                OnPropertyChanged("Size");
                OnPropertyChanged("QualityItems");
            }
            // The shape is copied on every call, so later edits to the caller's array do not
            // affect shapeamp.
            if (shapeData != null && shapeamp != null)
                Array.Copy(shapeData, shapeamp, shapeamp.Length);
        }

        public ObservableCollection<QualityItem> QualityItems { get { return this.qualityItems; } }

        public bool Caculate(out float[] matrix, ref int size, ref float mm)
        {
            matrix = null;
            mm = 0;
            if (!this.DataReady)
                return false;
            // size is written only when data is ready. On failure the caller's size is left
            // unchanged, while matrix and mm have already been reset.
            size = this.Size;

            float[] massItem = new float[size];
            for (int i = 0; i < size; i++)
                massItem[i] = this.qualityItems[i].Quality;
            matrix = PureModal.GetMassMatrix(massItem);
            mm = PureModal.CalcModalMass(this.shapeamp, matrix);

            UpdateMM(mm);
            return true;
        }

        /// <summary>
        /// Turns a row-major size-by-size matrix into rows of strings. For example, size 2 with
        /// {1,2,3,4} gives the rows [1,2] and [3,4]. It returns null when the matrix is null or its
        /// length is not size squared.
        /// </summary>
        internal static List<List<string>> Format(int size, float[] matrix)
        {
            if (null == matrix || matrix.Length != size * size)
                return null;
            List<List<string>> matData = new List<List<string>>(size);
            for (int r = 0; r < size; r++)
            {
                List<string> row = new List<string>(size);
                for (int c = 0; c < size; c++)
                {
                    string value = string.Format("{0}", matrix[size * r + c]);
                    row.Add(value);
                }
                matData.Add(row);
            }
            return matData;
        }

        public bool DataReady { get { return 0 < Size && null != this.shapeamp;  } }

        private bool matrixReady;
        public bool MatrixReady 
        { 
            get
            {
                return matrixReady;
            }
            set
            {
                if (value != matrixReady)
                {
                    matrixReady = value;
                    OnPropertyChanged("MatrixReady");
                }
            }
        }
    }

    /// <summary>
    /// One point of the mass table. ID is the tag given to Init, and Quality is the mass value that
    /// Caculate reads.
    /// </summary>
    public class QualityItem : NotifyPropertyChanged
    {
        private int id;
        public int ID
        {
            get { return this.id; }
            set
            {
                if (value != id)
                {
                    id = value;
                    OnPropertyChanged("ID");
                }
            }
        }

        private float quality;
        public float Quality
        {
            get { return this.quality; }
            set
            {
                if (value != quality)
                {
                    quality = value;
                    OnPropertyChanged("Quality");
                }
            }
        }
    }
}
