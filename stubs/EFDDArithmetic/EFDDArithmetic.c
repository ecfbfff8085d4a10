/* Stand-in for EFDDArithmetic.dll, the maker's Enhanced Frequency Domain Decomposition (operational modal analysis)
 * behind 059 EFDD.cs, called by 114 EFDDParamsIn and 119 EFDDViewModel. The identification (singular value curves
 * of the output spectral matrices, MAC-bounded bells, correlation decay fits) outgrows its callers and no served
 * package does it, so every entry reports failure the way the callers read it: each bok flag is 0 (they stop at
 * the first one), the int results are 0 (GetVec, GetCorrData, SetCorrData, GetnPeakDamp, GetDampData), and the
 * positions and results are left as the caller set them (GetFreqDamp leaves minimum == maximum, which the view
 * shows as out of range). No value is made up. */
void SetNFFTParams(int *bok, int wintype, int avetype, int nfft, float overlap) { *bok = 0; }
void SetInnerParams(int *bok, float fs, int batchs, int count, const int *lines, const int *isRef) { *bok = 0; }
void CalcEigVulueCurve(int *bok, const double *in, double *out, double *ampr, double *ampi) { *bok = 0; }
void EigTodB(const double *out, double *db) { }
void GetFreqPosFormMAC(int *bok, int batch, int nodes, float mac, int freqPos, int *start, int *end) { *bok = 0; }
int GetCorrData(int freqPos, int start, int end, double *corr) { return 0; }
int SetCorrData(const double *corr) { return 0; }
void GetTimePos(float minCorr, float maxCorr, int *start, int *end) { }
void GetFreqDamp(double *freq, double *damp, float *tmin, float *tmax) { }
int GetnPeakDamp(void) { return 0; }
int GetDampData(int n, double *xpos, double *est, double *poly) { return 0; }
int GetVec(int nFreq, int nNode, const int *freqPos, double *re, double *im) { return 0; }
