namespace Library.Bll{public class WordObserver{public int Length{get;set;}public int Position{get;set;}public WordEntity WordEnt{get;set;}public int Step{get{return Position+Length;}}public WordObserver(int
length,int postion,WordEntity word){Length=length;Position=postion;WordEnt=word;}}}
