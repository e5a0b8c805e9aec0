namespace Profile {
    // A resource kept in the player's profile between levels (gold, upgrades, hidden objects found, seen tutorials).
    [System.Serializable]
    public class PeristentResource {
        private string _name;
        private float  _count;

        public PeristentResource(string name, float count) {
            _name  = name;
            _count = count;
        }

        public string Name => _name;

        public float Count {
            get => _count;
            set => _count = value;
        }
    }
}
