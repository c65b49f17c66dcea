namespace Data
{
    /// <summary>
    /// Handles the recovery of player data.
    /// </summary>
    public class DataRecovery
    {
        /// <summary>
        /// These key names are declared but nothing in this class reads them; every method below
        /// has an empty body.
        /// </summary>
        private readonly string recoveryKey = "DataRecovery";
        private readonly string recoveryLevelsKey = "RecoverFiveLevels";
        private readonly string recoveryChapterKey = "RecoverChapter";
        private readonly string recoveryPackKey = "RecoverPack";

        /// <summary>
        /// Initializes a new instance of the <see cref="Data.DataRecovery"/> class.
        /// </summary>
        public DataRecovery()
        {
        }

        /// <summary>
        /// Handles recovery for the player data.
        /// </summary>
        public void Initialize()
        {

        }


        /// <summary>
        /// Clear the pending level buy flag
        /// </summary>
        public void ClearPendingLevelOwnage()
        {

        }

        /// <summary>
        /// Clear the pending chapter buy flag
        /// </summary>
        public void ClearPendingChapterOwnage()
        {

        }

        /// <summary>
        /// Clear the pending pack buy flag
        /// </summary>
        public void ClearPendingPackOwnage()
        {

        }

        /// <summary>
        /// Set a pending level buy flag
        /// </summary>
        /// <param name="chapterNum"></param>
        public void SetPendingLevelOwnage(int chapterNum)
        {

        }

        /// <summary>
        /// Set a pending chapter buy flag
        /// </summary>
        /// <param name="chapterNum"></param>
        public void SetPendingChapterOwnage(int chapterNum)
        {

        }

        /// <summary>
        /// Set a pending pack buy flag
        /// </summary>
        /// <param name="packIdentifier"></param>
        public void SetPendingPackOwnage(string packIdentifier)
        {

        }
    }
}
