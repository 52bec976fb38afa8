namespace Library.Bll{public class WordEntity{public string Word{get;private set;}public WordEntity(string word){Word=word;}}}
