using System;
using IxvoZa.Core.Models;
using System.Drawing;
using System.Collections.Generic;

namespace IxvoZa.Core.Configuracao
{
	/// <summary>
	/// Settings object for the whole app. Every page property holds a System.Type and stays null
	/// until it is assigned. Nothing here checks that a type is actually a page. webApiPlano,
	/// webApi and webApp share the same default address. webApiV2 and conhecaoNosUrl have no
	/// default, so they are null unless set. aplicacao and Mensagem start as new instances, but
	/// ConfigApp has none, so read it only after it is assigned. usarMasterPage and usarTabbedPage
	/// both default to false, and nothing here stops both from being true. EditarOutroUsuario and
	/// MultiplosCadastrosAppDentista default to true, while MostraInclusaoDependente defaults to
	/// false.
	/// </summary>
	public class Configuracoes
	{
        /// <summary>
		/// a String webApiPlano
		/// </summary>
        public string webApiPlano { get; set; } = "https://api.servicos.example";

        /// <summary>
        /// a String webApiV2
        /// </summary>
        public string webApiV2 { get; set; }

        /// <summary>
        /// a String webApi
        /// </summary>
        public string webApi { get; set; } = "https://api.servicos.example";
		/// <summary>
		/// a String webApp
		/// </summary>
		public string webApp { get; set; } = "https://api.servicos.example";
		/// <summary>
		/// a String conhecaoNos
		/// </summary>
		public string conhecaoNos { get; set; }
		/// <summary>
		/// a String conhecaoNosUrl
		/// </summary>
		public string conhecaoNosUrl { get; set; }
		/// <summary>
		/// a String com o token de push
		/// </summary>
		public string pushToken { get; set; }
		/// <summary>
		/// a String com a chave da api do Google Maps
		/// </summary>
		public string googleMapsApiChave { get; set; }
		/// <summary>
		/// a String com o link de inclusão
		/// </summary>
		public string linkDeInclusao { get; set; }
		/// <summary>
		/// a String com o link do clube de vantagens
		/// </summary>
		public string linkClubeDeVantagens { get; set; }
		/// <summary>
		/// a pagina DeLogin de tipo System.Type
		/// </summary>
		public System.Type paginaLogin { get; set; }
		/// <summary>
		/// a pagina De dependentes de tipo System.Type
		/// </summary>
		public Type paginaDependentes { get; set; }
		/// <summary>
		/// a pagina De carteira de tipo System.Type
		/// </summary>
		public Type paginaCarteira { get; set; }
		/// <summary>
		/// a pagina De desejo de clinicas de tipo System.Type
		/// </summary>
		public Type desejoClinicas { get; set; }
		/// <summary>
		/// a pagina De documentacao e procedimentos de tipo System.Type
		/// </summary>
		public Type pagDocumentacaoProcedimentos { get; set; }
		/// <summary>
		/// a pagina De contato de tipo System.Type
		/// </summary>
		public Type pagContato { get; set; }
		/// <summary>
		/// A página chamados tipo System.Type
		/// </summary>
		public Type pagChamados { get; set; }
		/// <summary>
		/// A página Faturas tipo System.Type
		/// </summary>
		public Type pagFaturas { get; set; }
		/// <summary>
		/// A página Pagamento cartão tipo System.Type
		/// </summary>
		public Type pagPagamentoCartao { get; set; }
		/// <summary>
		/// A página Agenda tipo System.Type
		/// </summary>
		public Type pagAgenda { get; set; }
		/// <summary>
		/// A página Agenda Horários Marcados tipo System.Type
		/// </summary>
		public Type pagAgendaHorariosMarcados { get; set; }
		/// <summary>
		/// A página Rede De Atendimento tipo System.Type
		/// </summary>
		public Type pagRedeDeAtendimento { get; set; }
		/// <summary>
		/// A página Avaliação tipo System.Type
		/// </summary>
		public Type pagAvaliacao { get; set; }
		/// <summary>
		/// A página Elegibilidade tipo System.Type
		/// </summary>
		public Type pagElegibilidade { get; set; }
		/// <summary>
		/// A página Usuários tipo System.Type
		/// </summary>
		public Type pagUsuarios { get; set; }
		/// <summary>
		/// A página Esqueci minha senha tipo System.Type
		/// </summary>
		public Type pagEsqueciMinhaSenha { get; set; }
		/// <summary>
		/// A página Atualizar contato tipo System.Type
		/// </summary>
		public Type pagAtualizarContato { get; set; }
		/// <summary>
		/// A página Cartões do usuário tipo System.Type
		/// </summary>
		public Type pagCartoesUsuario { get; set; }
		/// <summary>
		/// A página Cadstro de cartão tipo System.Type
		/// </summary>
		public Type pagCadastroCartao { get; set; }
		/// <summary>
		/// A página Cadastro De Cartão Recorrente tipo System.Type
		/// </summary>
		public Type pagCadastroCartaoRecorrente { get; set; }
		/// <summary>
		/// A página Edita Cartão Recorrente Usuário tipo System.Type
		/// </summary>
		public Type pagEditaCartaoRecorrenteUsuario { get; set; }
		/// <summary>
		/// A página Informações Planos Individuais tipo System.Type
		/// </summary>
		public Type pagPinssMenu { get; set; }
		/// <summary>
		/// A página Informações Planos Individuais tipo System.Type
		/// </summary>
		public Type pagPinssInformacoes { get; set; }
		/// <summary>
		/// A página Filtro De Rede De Atendimento tipo System.Type
		/// </summary>
		public Type pagRedeAtendimentoFiltroPage { get; set; }
		/// <summary>
		/// A página Filtro para sekecionar o tipo de busca para as faturas tipo System.Type
		/// </summary>
		public Type pagFaturasSelecionaMenu { get; set; }
		/// <summary>
		/// A página Dependente tipo System.Type
		/// </summary>
		public Type pagDependente { get; set; }
		/// <summary>
		/// A página Trocar Senha tipo System.Type
		/// </summary>
		public Type pagTrocarSenha { get; set; }
		/// <summary>
		/// A página IR de tipo System.Type
		/// </summary>
		public Type pagIr { get; set; }
		/// <summary>
		/// A página fatura via pix tipo System.Type
		/// </summary>
		public Type pagFaturaPix { get; set; }
		/// <summary>
		/// A página clube de vantagens tipo System.Type
		/// </summary>
		public Type pagClubeDeVantagens { get; set; }
		/// <summary>
		/// um bool para saber se Usar Master Page.
		/// </summary>
		public bool usarMasterPage { get; set; }
		/// <summary>
		/// um bool para saber se Usar Tabbed Page.
		/// </summary>
		public bool usarTabbedPage { get; set; }
		/// <summary>
		/// A página Master de tipo System.Type
		/// </summary>
		public Type paginaMaster { get; set; }
		/// <summary>
		/// A página Principal de tipo System.Type
		/// </summary>
		public Type paginaPrincipal { get; set; }
		/// <summary>
		/// A página Inicial de tipo System.Type
		/// </summary>
		public Type paginaInicial { get; set; }
		/// <summary>
		/// um config
		/// </summary>
		public ConfiguracoesApp ConfigApp { get; set; }

		/// <summary>
		/// Define se o titular pode visualizar a ficha clínica dos seus dependentes
		/// </summary>
		public bool PermiteTitularVisualizarFichaClinicaDependentes { get; set; }

		/// <summary>
		/// um int para o Id da configuração do app
		/// </summary>
		public int IdAppConfiguracao { get; set; }

		/// <summary>
		/// Define se apenas o titular pode atualizar os contatos
		/// </summary>
		public bool AtualizacaoContatosApenasTitular { get; set; }

		/// <summary>
		/// Viariáveis de configuração de pagamento token para api
		/// </summary>
		public string token { get; set; } = "YOUR_API_TOKEN";


		/// <summary>
		/// string para determinar o nome da aba
		/// </summary>
		public String TrocaPlano { get; set; } = "Planos Contratados";


		/// <summary>
		/// as configurações da aplicação
		/// </summary>
		public Aplicacao aplicacao { get; set; } = new Aplicacao();

		/// <summary>
		/// as mensagens da aplicação
		/// </summary>
		public Mensagem Mensagem { get; set; } = new Mensagem();

		/// <summary>
		/// Define se o titular tem privilegios de editar cadastros dos seus dependentes no app
		/// </summary>
		public bool EditarOutroUsuario { get; set; } = true;
        /// <summary>
		/// Define se no login do app dentista ele permitira a utilização de vários cadastros dentistas
		/// </summary>
		public bool MultiplosCadastrosAppDentista { get; set; } = true;


		/// <summary>
		/// Mostra ou não o card de inclusão de depedentes
		/// </summary>
		public bool MostraInclusaoDependente { get; set; } = false;

	}

	/// <summary>
	/// User-facing messages. InclusaoDependente has a default text, so it is non-null unless it is
	/// replaced with null.
	/// </summary>
	public class Mensagem
	{
		/// <summary>
		/// string para determinar a mensagem de aviso quando o titular solicita a inclusão de dependentes
		/// </summary>
		public String InclusaoDependente { get; set; } = "Solicitação realizada com sucesso! Em breve o dependente será incluído e poderá ser visualizado na listagem de dependentes do aplicativo."; 
	}

	/// <summary>
	/// Menu appearance and entries. Colours are plain strings in "#rrggbb" form, and nothing here
	/// parses or validates them, so a bad value only fails where it is used. Default cabecalho,
	/// fundo, usuario and rodape pairs are a white background with black text.
	/// navigationBarBackgroundColor has no default and is null, while its text and icon colours
	/// default to white. itens starts as an empty list, so it can be enumerated without a null
	/// check unless it is reassigned. ordernar defaults to false. MenuItem.Ordem is an int that
	/// defaults to 0, so items without an explicit order all tie at 0. tamanhoIcones uses
	/// System.Drawing.Point with X and Y as the two sizes. Null means no size was given.
	/// </summary>
	public class Menu
	{
		/// <summary>
		/// informar a cor do cabecalho
		/// </summary>
		public string cabecalhoFundoCor { get; set; } = "#ffffff";
		/// <summary>
		/// Informar a coloração do texto do cabeçalho.
		/// </summary>
		public string cabecalhoTextoCor { get; set; } = "#000000";
		/// <summary>
		/// a string Na Cor Da Tela
		/// </summary>
		public string fundoCor { get; set; } = "#ffffff";
		/// <summary>
		/// Informar a coloração do texto da tela.
		/// </summary>
		public string textoCor { get; set; } = "#000000";
		/// <summary>
		/// a string Na Cor De Fundo Do Usuario
		/// </summary>
		public string usuarioFundoCor { get; set; } = "#ffffff";
		/// <summary>
		/// a string Na Cor Do Texto Do Usuario
		/// </summary>
		public string usuarioTextoCor { get; set; } = "#000000";
		/// <summary>
		/// a string Na Cor Do Rodape
		/// </summary>
		public string rodapeFundoCor { get; set; } = "#ffffff";
		/// <summary>
		/// Informar a coloração do texto do rodapé.
		/// </summary>
		public string rodapeTextoCor { get; set; } = "#000000";
		/// <summary>
		/// An De Item Do Menu
		/// </summary>
		public List<MenuItem> itens { get; set; } = new List<MenuItem>();
		/// <summary>
		/// bool para usuar ordenação
		/// </summary>
		public bool ordernar { get; set; }
		/// <summary>
		/// um Tamanho Icones
		/// </summary>
		public Point? tamanhoIcones { get; set; }
		/// <summary>
		/// uma string Na Cor Da Barra superior da navegacao
		/// </summary>
		public string navigationBarBackgroundColor { get; set; }
		/// <summary>
		/// uma string Na Cor Do textos da Barra superior da navegacao
		/// </summary>
		public string navigationBarTextColor { get; set; } = "#ffffff";
		/// <summary>
		/// uma string Na Cor Do icones da Barra superior da navegacao
		/// </summary>
		public string navigationBarIconColor { get; set; } = "#ffffff";
	}

	/// <summary>
	/// uma classe de tipo Menu Item
	/// </summary>
	public class MenuItem
	{
		/// <summary>
		/// a string  titulo
		/// </summary>
		public String Titulo { get; set; }
		/// <summary>
		/// a string  icone
		/// </summary>
		public String Icone { get; set; }
		/// <summary>
		/// a pagina de tipo Type
		/// </summary>
		public Type Tipo { get; set; }
		/// <summary>
		/// a string  comando
		/// </summary>
		public string Comando { get; set; }
		/// <summary>
		/// at Parametros
		/// </summary>
		public object[] Parametros { get; set; }
		/// <summary>
		/// a string  ordem
		/// </summary>
		public int Ordem { get; set; }
	}
}
